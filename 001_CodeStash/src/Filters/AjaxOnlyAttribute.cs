using System.Web.Mvc;

namespace CodeStash.Filters
{
    /// <summary>
    /// Answers 404 to a request that was not sent by script (no X-Requested-With header).
    /// </summary>
    public class AjaxOnlyAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (!filterContext.HttpContext.Request.IsAjaxRequest())
            {
                filterContext.Result = new HttpNotFoundResult();
            }
        }
    }
}
