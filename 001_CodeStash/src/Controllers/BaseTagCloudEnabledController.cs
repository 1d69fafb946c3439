using System.Web.Mvc;
using CodeStash.Services;

namespace CodeStash.Controllers
{
    /// <summary>
    /// A controller whose [RenderTagCloud] actions show the tag cloud in the layout.
    /// </summary>
    public abstract class BaseTagCloudEnabledController : Controller
    {
        protected BaseTagCloudEnabledController(ITagCloudService tagCloudService)
        {
            TagCloudService = tagCloudService;
        }

        public ITagCloudService TagCloudService { get; private set; }
    }
}
