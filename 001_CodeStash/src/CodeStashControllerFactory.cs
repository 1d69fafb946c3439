/*
 * Builds the CodeSnippet and Rest controllers by hand and leaves every other controller type to
 * the default MVC activator. Each controller request first gets a new CodeStashEntities context.
 * The context is parked in HttpContext.Items, so ReleaseController can find and dispose it once
 * the framework has finished with the controller. Every service and repository handed to one
 * controller receives that same context.
 */
using System;
using System.Web.Mvc;
using System.Web.Routing;
using CodeStash.Common.DataAccess.EntityFramework;
using CodeStash.Common.DataAccess.Repository;
using CodeStash.Controllers;
using CodeStash.Services;

namespace CodeStash
{
    /// <summary>
    /// Creates the site's controllers with their services and repositories; the services and the
    /// repositories of one request share one CodeStashEntities, disposed with the controller.
    /// </summary>
    public class CodeStashControllerFactory : DefaultControllerFactory
    {
        /// <summary>
        /// Key under which the request's context sits in HttpContext.Items; GetControllerInstance
        /// writes it and ReleaseController reads it back.
        /// </summary>
        private const string UnitOfWorkKey = "CodeStashEntities";

        protected override IController GetControllerInstance(RequestContext requestContext, Type controllerType)
        {
            // "name=" makes Entity Framework read the connection string named CodeStashEntities
            // from config. The context is created even for controller types that fall through to
            // the base factory, and is disposed for them as well.
            var unitOfWork = new CodeStashEntities("name=CodeStashEntities");
            requestContext.HttpContext.Items[UnitOfWorkKey] = unitOfWork;

            // TagCloudService gets its own Repository<CodeTag>, separate from the one the
            // controller receives, but both work over the same unitOfWork.
            if (controllerType == typeof(CodeSnippetController))
            {
                return new CodeSnippetController(new LoggerService(),
                                                 new MembershipService(),
                                                 new TagCloudService(unitOfWork, new Repository<CodeTag>()),
                                                 new Repository<Language>(),
                                                 new Repository<Visibility>(),
                                                 new Repository<CodeCategory>(),
                                                 new Repository<Grouping>(),
                                                 new Repository<CodeSnippet>(),
                                                 new Repository<CodeTag>(),
                                                 unitOfWork);
            }

            if (controllerType == typeof(RestController))
            {
                return new RestController(new LoggerService(),
                                          new MembershipService(),
                                          new Repository<Language>(),
                                          new Repository<Visibility>(),
                                          new Repository<CodeCategory>(),
                                          new Repository<Grouping>(),
                                          new Repository<CodeSnippet>(),
                                          new Repository<CodeTag>(),
                                          new Repository<CreatedTeam>(),
                                          unitOfWork);
            }

            // Any other type, such as one with a parameterless constructor, is left to the default
            // activator.
            return base.GetControllerInstance(requestContext, controllerType);
        }

        public override void ReleaseController(IController controller)
        {
            // The `as` cast yields null when Items has no entry under the key, and Dispose is then
            // skipped.
            var unitOfWork = System.Web.HttpContext.Current.Items[UnitOfWorkKey] as IDisposable;
            if (unitOfWork != null)
            {
                unitOfWork.Dispose();
            }
            // The context is disposed before the base release, which disposes the controller
            // itself.
            base.ReleaseController(controller);
        }
    }
}
