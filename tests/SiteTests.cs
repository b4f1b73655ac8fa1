/*
 * Starts the site through start.sh on a freshly built SQLite database seeded with categories,
 * products, users and role links, then polls until the home page answers. xUnit shares that one
 * running site with every test in the class as a class fixture. Each test requests the home page
 * with a query string and, optionally, a signed-in user, and checks the rendered HTML. For pages
 * backed by the database, a test counts open file handles on the database before and after a
 * request, so a connection a page leaves open shows up. Dispose kills the script.
 */
using System.Diagnostics;
using System.Net;
using Xunit;

// Serves the site through ./start.sh on a fresh database, as its users reach it.
public sealed class Site : IDisposable
{
    public readonly string Root;
    private readonly Process script;

    public Site()
    {
        // Climbs from the test binary's folder to the first ancestor that holds start.sh, which is
        // taken as the site root.
        Root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(Root, "start.sh"))) Root = Path.GetDirectoryName(Root)!;
        var db = Path.Combine(Root, "App_Data", "eShop.db");
        // Deleting first means each run sees only the schema plus the rows below; File.Delete does
        // nothing when the file is absent.
        File.Delete(db);
        // Users 1 and 3 get role 1, and users 2 and 3 get role 2; user 4 gets no role. Both
        // products sit in category 1, so category 2 stays empty.
        Run("sqlite3", db, ".read " + Path.Combine(Root, "App_Data", "eShop.sql"),
            "INSERT INTO Categories VALUES (1, 'Books'), (2, 'Toys');" +
            "INSERT INTO Products VALUES (1, 'Novel', 12, '1'), (2, 'Atlas', 30, '1');" +
            "INSERT INTO UserProfile VALUES (1, 'ann&co'), (2, 'boss'), (3, 'both'), (4, 'nobody');" +
            "INSERT INTO webpages_UsersInRoles VALUES (1, 1), (2, 2), (3, 1), (3, 2);");
        // A large nursery keeps the server's collector, and so finalizers, from closing what a page left open.
        Environment.SetEnvironmentVariable("MONO_GC_PARAMS", "nursery-size=64m");
        script = Process.Start(Path.Combine(Root, "start.sh"))!;
        // Retries once a second for up to four minutes while the script is still running; any
        // other failure kills the script and rethrows, since a constructor that throws leaves
        // xUnit no fixture to dispose.
        for (var deadline = DateTime.Now.AddMinutes(4); ; Thread.Sleep(1000))
        {
            try { Get("", null); return; }
            catch (Exception) when (DateTime.Now < deadline && !script.HasExited) { }
            catch { Dispose(); throw; }
        }
    }

    private static void Run(string file, params string[] args) => Process.Start(file, args).WaitForExit();

    public string Get(string query, string? user)
    {
        // A new client and cookie jar per call keeps one sign-in from leaking into the next
        // request.
        using var client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
            { BaseAddress = new Uri("http://127.0.0.1:8080/") };
        // The sign-in cookie this sets is what carries the user into the page request below.
        if (user != null) client.GetAsync("tests/signin?user=" + Uri.EscapeDataString(user)).Result.EnsureSuccessStatusCode();
        var response = client.GetAsync("?" + query).Result;
        response.EnsureSuccessStatusCode();
        return response.Content.ReadAsStringAsync().Result;
    }

    // Counts the handles that running processes hold on the site's database.
    public int DatabaseHandles()
    {
        var db = Path.Combine(Root, "App_Data", "eShop.db");
        var count = 0;
        // Reads each process's /proc fd links, so this works only on Linux; processes whose folder
        // can't be read, or that exit meanwhile, are skipped.
        foreach (var process in Process.GetProcesses())
            try { count += Directory.GetFiles($"/proc/{process.Id}/fd").Count(fd => new FileInfo(fd).LinkTarget == db); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { }
        return count;
    }

    public void Dispose()
    {
        Run("kill", script.Id.ToString());
        script.WaitForExit();
    }
}

/// <summary>
/// All tests share one site and database, so no test changes seeded rows.
/// </summary>
public class SiteTests(Site site) : IClassFixture<Site>
{
    [Fact]
    public void CategoryExistsOnlyForATakenTitle()
    {
        // The count after the request must not exceed this baseline; otherwise a connection stayed
        // open.
        var open = site.DatabaseHandles();
        Assert.Contains("CategoryExists: True", site.Get("title=Books", null));
        Assert.InRange(site.DatabaseHandles(), 0, open);
        Assert.Contains("CategoryExists: False", site.Get("title=Games", null));
    }

    [Fact]
    public void CategoryIsEmptyOnlyWithoutProducts()
    {
        var open = site.DatabaseHandles();
        Assert.Contains("CategoryIsEmpty: False", site.Get("category=1", null));
        Assert.InRange(site.DatabaseHandles(), 0, open);
        Assert.Contains("CategoryIsEmpty: True", site.Get("category=2", null));
    }

    [Fact]
    public void AccountSummaryFollowsSignInAndRole()
    {
        // Anonymous visitors and a signed-in user with no role must both get the guest links.
        foreach (var user in new[] { null, "nobody" })
        {
            var page = site.Get("", user);
            Assert.Contains("href=\"/Login\">Login |</a>", page);
            Assert.Contains("href=\"/Signup\">Signup</a>", page);
            Assert.DoesNotContain("Logout", page);
        }
        var member = site.Get("", "ann&co");
        // The name must come out HTML-encoded, with & becoming &amp;.
        Assert.Contains("href=\"/User/Profile\">Welcome ann&amp;co  | </a>", member);
        Assert.Contains("href=\"/User/ShoppingCart\">Cart |</a>", member);
        Assert.Contains("href=\"/Logout\">Logout</a>", member);
        var admin = site.Get("", "boss");
        Assert.Contains("href=\"/Admin/Profile\">Welcome boss  | </a>", admin);
        Assert.Contains("href=\"/Logout\">Logout</a>", admin);
        Assert.DoesNotContain("Cart", admin);
        // User 3 holds both roles yet gets the member summary, while the Home link test below
        // expects the admin target for the same user.
        var both = site.Get("", "both");
        Assert.Contains("href=\"/User/Profile\">Welcome both  | </a>", both);
        Assert.DoesNotContain("/Admin/Profile", both);
    }

    [Fact]
    public void HomeLinkLeadsAdminsToManageProducts()
    {
        foreach (var user in new[] { "boss", "both" })
            Assert.Contains("href=\"/Admin/Manage_Products\">Home</a>", site.Get("", user));
        foreach (var user in new[] { null, "ann&co" })
            Assert.Contains("href=\"/default\">Home</a>", site.Get("", user));
    }

    [Fact]
    public void NoteBoxEncodesItsContent()
    {
        var page = site.Get("note=" + Uri.EscapeDataString("fish & chips"), null);
        // The number of split pieces minus one is the number of matches, so the encoded note must
        // appear exactly twice.
        Assert.Equal(2, page.Split("<strong>Note</strong>&nbsp;&nbsp; fish &amp; chips").Length - 1);
    }

    [Fact]
    public void ProductsForOrderListsKnownIds()
    {
        var page = site.Get("ids=2,99,1", null);
        // Unknown id 99 is dropped, and rows follow the requested order 2 then 1, not the id
        // order.
        Assert.Contains("<p>Atlas 30</p>  <p>Novel 12</p>", page);
        var open = site.DatabaseHandles();
        Assert.Contains("<p>Novel 12</p>", site.Get("ids=1", null));
        Assert.InRange(site.DatabaseHandles(), 0, open);
    }
}
