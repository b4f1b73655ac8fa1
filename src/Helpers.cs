/*
 * Supplies shop pages with reusable pieces. It runs database checks on categories and products in
 * the eShop database and writes account or home links that depend on the signed-in user's role. It
 * also writes boxed note markup and looks up product names and prices for a set of product IDs.
 * Each database method opens its own connection and disposes it before returning, so calls share
 * no connection state. The markup methods return HelperResult objects whose lambdas write HTML
 * only when rendered, reading the current user at that moment.
 */
namespace ASP {
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Helpers;
using System.Web.Security;
using System.Web.UI;
using System.Web.WebPages;
using System.Web.WebPages.Html;
using WebMatrix.Data;
using WebMatrix.WebData;

/// <summary>
/// Static checks on categories; each opens and disposes its own connection.
/// </summary>
public class Admin : System.Web.WebPages.HelperPage {
public static bool CategoryExists(string categoryTitle) {
using (var db = Database.Open("eShop")) {
        var selectQueryString = "SELECT Id FROM Categories WHERE Title = @0";
        // The null-coalescing guard gives Count an empty sequence instead of a null, so a missing
        // result reads as false.
        return (db.Query(selectQueryString, categoryTitle) ?? Enumerable.Empty<object>()).Count() > 0;
}
    }

/// <summary>
/// Returns true when no product references the given category ID; for example, a category with
/// three products gives Count 3 and so false.
/// </summary>
public static bool CategoryIsEmpty(string categoryId) {
using (var db = Database.Open("eShop")) {
        var selectQueryString = "SELECT ProductID FROM Products WHERE Category = @0";
        // Count() == 0 covers both no rows and a null result, which the ?? turns into an empty
        // sequence.
        return (db.Query(selectQueryString, categoryId) ?? Enumerable.Empty<object>()).Count() == 0;
}
    }
protected static System.Web.HttpApplication ApplicationInstance {
    get {
        return Context.ApplicationInstance;
    }
}
}
public class MembershipHelpers : System.Web.WebPages.HelperPage {
/// <summary>
/// Chooses one of three link sets: signed-in User members see profile, cart and logout links,
/// signed-in Admin members see profile and logout links, and everyone else sees login and signup
/// links.
/// </summary>
public static System.Web.WebPages.HelperResult AccountSummary() {
return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
            // The User test runs first, so an account in both roles gets the User links and never
            // reaches the Admin branch.
            if (WebSecurity.IsAuthenticated && Roles.IsUserInRole(WebSecurity.CurrentUserName, "User"))
            {
WriteLiteralTo(__razor_helper_writer, "        ");
WriteLiteralTo(__razor_helper_writer, " \r\n            <a");
WriteAttributeTo(__razor_helper_writer, "href", Tuple.Create(" href=\"", 161) ,Tuple.Create("\"", 191) , Tuple.Create(Tuple.Create("", 168), Tuple.Create<System.Object, System.Int32>(Href("~/User/Profile")
, 168), false)
);
WriteLiteralTo(__razor_helper_writer, ">Welcome ");
// WriteTo HTML-encodes the user name, unlike the WriteLiteralTo calls, which write their text as
// is.
WriteTo(__razor_helper_writer, WebSecurity.CurrentUserName);
WriteLiteralTo(__razor_helper_writer, "  | </a>\r\n            <a");
WriteAttributeTo(__razor_helper_writer, "href", Tuple.Create(" href=\"", 253) ,Tuple.Create("\"", 288) , Tuple.Create(Tuple.Create("", 260), Tuple.Create<System.Object, System.Int32>(Href("~/User/ShoppingCart")
, 260), false)
);
WriteLiteralTo(__razor_helper_writer, ">Cart |</a> \r\n            <a");
WriteAttributeTo(__razor_helper_writer, "href", Tuple.Create(" href=\"", 317) ,Tuple.Create("\"", 341) , Tuple.Create(Tuple.Create("", 324), Tuple.Create<System.Object, System.Int32>(Href("~/Logout")
, 324), false)
);
WriteLiteralTo(__razor_helper_writer, ">Logout</a>\r\n        ");
WriteLiteralTo(__razor_helper_writer, " \r\n");
    }
            else if (WebSecurity.IsAuthenticated && Roles.IsUserInRole(WebSecurity.CurrentUserName, "Admin"))
            {
// Same layout as the User branch, but it links to the admin profile and leaves out the cart link.
WriteLiteralTo(__razor_helper_writer, "        ");
WriteLiteralTo(__razor_helper_writer, " \r\n            <a");
WriteAttributeTo(__razor_helper_writer, "href", Tuple.Create(" href=\"", 516) ,Tuple.Create("\"", 547) , Tuple.Create(Tuple.Create("", 523), Tuple.Create<System.Object, System.Int32>(Href("~/Admin/Profile")
, 523), false)
);
WriteLiteralTo(__razor_helper_writer, ">Welcome ");
WriteTo(__razor_helper_writer, WebSecurity.CurrentUserName);
WriteLiteralTo(__razor_helper_writer, "  | </a>            \r\n            <a");
WriteAttributeTo(__razor_helper_writer, "href", Tuple.Create(" href=\"", 621) ,Tuple.Create("\"", 645) , Tuple.Create(Tuple.Create("", 628), Tuple.Create<System.Object, System.Int32>(Href("~/Logout")
, 628), false)
);
WriteLiteralTo(__razor_helper_writer, ">Logout</a>\r\n        ");
WriteLiteralTo(__razor_helper_writer, " \r\n");
    }
        else
            {
// Reached by anonymous visitors and by signed-in accounts in neither role.
WriteLiteralTo(__razor_helper_writer, "        ");
WriteLiteralTo(__razor_helper_writer, " \r\n            <a");
WriteAttributeTo(__razor_helper_writer, "href", Tuple.Create(" href=\"", 729) ,Tuple.Create("\"", 752) , Tuple.Create(Tuple.Create("", 736), Tuple.Create<System.Object, System.Int32>(Href("~/Login")
, 736), false)
);
WriteLiteralTo(__razor_helper_writer, ">Login |</a>              \r\n            <a");
WriteAttributeTo(__razor_helper_writer, "href", Tuple.Create(" href=\"", 795) ,Tuple.Create("\"", 819) , Tuple.Create(Tuple.Create("", 802), Tuple.Create<System.Object, System.Int32>(Href("~/Signup")
, 802), false)
);
WriteLiteralTo(__razor_helper_writer, ">Signup</a> \r\n        ");
WriteLiteralTo(__razor_helper_writer, " \r\n");
}
});
}

/// <summary>
/// Writes a single Home link: Admin members go to the product management page, all others to the
/// default page.
/// </summary>
public static System.Web.WebPages.HelperResult AS() {
return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
    // Only this role test, run against the current user name, picks the branch.
    if (Roles.IsUserInRole(WebSecurity.CurrentUserName, "Admin"))
    {
WriteLiteralTo(__razor_helper_writer, "        <a");
WriteAttributeTo(__razor_helper_writer, "href", Tuple.Create(" href=\"", 969) ,Tuple.Create("\"", 1008) , Tuple.Create(Tuple.Create("", 976), Tuple.Create<System.Object, System.Int32>(Href("~/Admin/Manage_Products")
, 976), false)
);
WriteLiteralTo(__razor_helper_writer, ">Home</a>     \r\n");
    }
else {
WriteLiteralTo(__razor_helper_writer, "        <a");
WriteAttributeTo(__razor_helper_writer, "href", Tuple.Create(" href=\"", 1063) ,Tuple.Create("\"", 1088) , Tuple.Create(Tuple.Create("", 1070), Tuple.Create<System.Object, System.Int32>(Href("~/default")
, 1070), false)
);
WriteLiteralTo(__razor_helper_writer, ">Home</a>    \r\n");
}
});
}
protected static System.Web.HttpApplication ApplicationInstance {
    get {
        return Context.ApplicationInstance;
    }
}
}
public class MyHelpers : System.Web.WebPages.HelperPage {
/// <summary>
/// Wraps the given text in a bordered div with a bold Note label; the text goes through WriteTo and
/// is HTML-encoded.
/// </summary>
public static System.Web.WebPages.HelperResult Inc_Quantity(string content) {
return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
WriteLiteralTo(__razor_helper_writer, "  <div");
WriteLiteralTo(__razor_helper_writer, " class=\"note\"");
WriteLiteralTo(__razor_helper_writer, " \r\n       style=\"border: 1px solid black; width: 90%; padding: 5px; margin-left: 15px;\"");
WriteLiteralTo(__razor_helper_writer, ">\r\n    <p>\r\n      <strong>Note</strong>&nbsp;&nbsp; ");
WriteTo(__razor_helper_writer, content);
WriteLiteralTo(__razor_helper_writer, "\r\n    </p>\r\n  </div>\r\n");
});
}

/// <summary>
/// Produces the same bordered note markup as Inc_Quantity for the given text.
/// </summary>
public static System.Web.WebPages.HelperResult Dec_Quantity(string content) {
return new System.Web.WebPages.HelperResult(__razor_helper_writer => {
WriteLiteralTo(__razor_helper_writer, "  <div");
WriteLiteralTo(__razor_helper_writer, " class=\"note\"");
WriteLiteralTo(__razor_helper_writer, " \r\n       style=\"border: 1px solid black; width: 90%; padding: 5px; margin-left: 15px;\"");
WriteLiteralTo(__razor_helper_writer, ">\r\n    <p>\r\n      <strong>Note</strong>&nbsp;&nbsp; ");
WriteTo(__razor_helper_writer, content);
WriteLiteralTo(__razor_helper_writer, "\r\n    </p>\r\n  </div>\r\n");
});
}

/// <summary>
/// Runs one name-and-price query per key in pIDs and returns a List&lt;object&gt; typed as object,
/// so callers must cast it back to read the entries.
/// </summary>
public static System.Object getProductsForOrder(Dictionary<string,int> pIDs) {
using (var db = Database.Open("eShop")) {
        List<System.Object> pProductsInfo = new List<System.Object>();
        string pSelectQueryString = "SELECT Name, Price FROM Products WHERE ProductID = @0";
        foreach (string pID in pIDs.Keys)
        {
            // Each entry is the whole row sequence for one ID. An ID with no product adds an empty
            // sequence, so the list length always equals the key count, in the dictionary's
            // enumeration order.
            pProductsInfo.Add(db.Query(pSelectQueryString, pID) ?? Enumerable.Empty<object>());
        }
        return pProductsInfo;
}
    }
protected static System.Web.HttpApplication ApplicationInstance {
    get {
        return Context.ApplicationInstance;
    }
}
}
}
namespace __ASP
{
    /// <summary>
    /// Static methods here each create a new instance of one helper class; the private constructor
    /// keeps the factory itself from being instantiated.
    /// </summary>
    internal class FastObjectFactory_app_code
    {
        
        private FastObjectFactory_app_code()
        {
        }
        
        private static object Create_ASP_Admin()
        {
            return new ASP.Admin();
        }

private static object Create_ASP_MembershipHelpers()
        {
            return new ASP.MembershipHelpers();
        }

private static object Create_ASP_MyHelpers()
        {
            return new ASP.MyHelpers();
        }
}
}
