// Stand-in for WebMatrix.WebData's WebSecurity: only the members the helpers call, read from the
// current request.
using System.Web;

namespace WebMatrix.WebData {
    public static class WebSecurity {
        public static bool IsAuthenticated {
            get { return HttpContext.Current.Request.IsAuthenticated; }
        }

        public static string CurrentUserName {
            get { return HttpContext.Current.User.Identity.Name; }
        }
    }
}
