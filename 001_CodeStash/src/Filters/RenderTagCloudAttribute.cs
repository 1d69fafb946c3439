using System.Web.Mvc;
using CodeStash.Controllers;

namespace CodeStash.Filters
{
    /// <summary>
    /// Hands the tag cloud to the layout as ViewData["TagCloud"]. It runs before the action, while
    /// the request's unit of work is still open.
    /// </summary>
    public class RenderTagCloudAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            var controller = filterContext.Controller as BaseTagCloudEnabledController;
            if (controller != null)
            {
                controller.ViewData["TagCloud"] = controller.TagCloudService.GetTagCloud();
            }
        }
    }
}
