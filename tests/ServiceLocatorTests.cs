/*
 * The registry through which the window and the renderer find the services that App starts.
 */
using BrailleAndTextViewer.Services;

namespace BrailleAndTextViewer.Tests
{
    public class ServiceLocatorTests
    {
        /// <summary>
        /// Types private to this class keep these registrations apart from others in the static
        /// registry that all tests share.
        /// </summary>
        private interface IRegisteredService
        {
        }

        private interface IUnregisteredService
        {
        }

        private class Service : IRegisteredService
        {
        }

        [Fact]
        public void FirstRegistrationWinsAndAnUnregisteredTypeGivesNull()
        {
            var first = new Service();

            ServiceLocator.Register<IRegisteredService>(first);
            // The second registration is ignored: Get keeps returning the instance registered
            // first.
            ServiceLocator.Register<IRegisteredService>(new Service());

            Assert.Same(first, ServiceLocator.Get<IRegisteredService>());
            // Asking for a type that was never registered returns null and does not throw.
            Assert.Null(ServiceLocator.Get<IUnregisteredService>());
        }
    }
}
