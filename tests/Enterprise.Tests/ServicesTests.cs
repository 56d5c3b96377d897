using System;
using update.Lib.ComponentModel;
using update.Lib.Contracts;
using update.Lib.Contracts.Hosting;
using update.Lib.Contracts.Services;
using update.Lib.Contracts.Sessions;
using update.Lib.Extensions;
using Xunit;

namespace Enterprise.Tests
{
    public interface IClock
    {
        DateTime Now { get; }
    }

    [Export(typeof(IClock), Scope = "update/Application")]
    public sealed class AppClock : IClock, IDisposable
    {
        public DateTime Now => DateTime.Now;

        public bool IsDisposed { get; private set; }

        public void Dispose() => IsDisposed = true;
    }

    [Export(Scope = "update/Session")]
    public sealed class Basket
    {
        public Basket(IClock clock)
        {
            Clock = clock;
        }

        public IClock Clock { get; }
    }

    [Export(Scope = "update/Operation")]
    public sealed class Request : IDisposable
    {
        public bool IsDisposed { get; private set; }

        public void Dispose() => IsDisposed = true;
    }

    [Export(Name = "counter", Scope = "$transient")]
    public sealed class Counter
    {
    }

    public class ServicesTests
    {
        public sealed class ChickenService
        {
            public ChickenService(EggService egg)
            {
            }
        }

        public sealed class EggService
        {
            public EggService(ChickenService chicken)
            {
            }
        }

        public sealed class Disposable : IDisposable
        {
            public int Disposed { get; private set; }

            public void Dispose() => Disposed++;
        }

        [Fact]
        public void ExportedServicesLiveInTheirApplicationSessionAndOperationScopes()
        {
            IHostingEnvironment environment = HostingEnvironment.Create();
            AppClock clock;
            Basket basket;
            Request request;
            try
            {
                environment.Services.Get<IServiceFactory>().Register(typeof(ServicesTests).Assembly);
                clock = (AppClock)Application.Current.Get<IClock>();

                using (Session.CreateScope("s1"))
                {
                    basket = Session.Current.Get<Basket>();
                    Assert.Same(clock, basket.Clock);
                    using (Operation.CreateScope())
                    {
                        request = Operation.Current.Get<Request>();
                        Assert.Same(request, Operation.Current.Get<Request>());
                        Assert.Same(basket, Operation.Current.Get<Basket>());
                        Assert.NotSame(Operation.Current.TryGet("counter", ServiceCreationPolicy.Create), Operation.Current.TryGet("counter", ServiceCreationPolicy.Create));
                        Assert.IsType<Counter>(Operation.Current.TryGet("counter", ServiceCreationPolicy.Create));
                    }
                    Assert.True(request.IsDisposed);
                    Assert.Null(Operation.Current);

                    using (Session.EnsureScope("s1"))
                    {
                        Assert.Equal("s1", Session.Current.Get<ISessionId>().Id);
                    }
                    Assert.Same(basket, Session.Current.Get<Basket>());
                }
                Assert.Null(Session.Current);

                using (Session.CreateScope("s2"))
                {
                    Assert.NotSame(basket, Session.Current.Get<Basket>());
                    Assert.Same(clock, Session.Current.Get<IClock>());
                }
                using (Session.CreateScope("s1"))
                {
                    Assert.Same(basket, Session.Current.Get<Basket>());
                }
                Assert.Null(Application.Current.TryGet<Basket>());
                Assert.False(clock.IsDisposed);
            }
            finally
            {
                HostingEnvironment.Dispose();
            }

            Assert.True(clock.IsDisposed);
            Assert.Null(HostingEnvironment.Current);
        }

        [Fact]
        public void ContainerCreatesOnlyWhatIsRegisteredAndStopsAtACycle()
        {
            var factory = new ServiceFactory();
            factory.Register(typeof(ChickenService));
            factory.Register(typeof(EggService));
            using (var services = new ServiceContainer())
            {
                services.Add(new Service { Id = typeof(IServiceFactory), Instance = factory });

                Assert.Null(services.TryGet<Disposable>());
                Assert.Null(services.TryGet<IClock>());
                Assert.Throws<InvalidOperationException>(() => services.Get<IClock>());
                Assert.Contains("depends on itself", Assert.Throws<InvalidOperationException>(() => services.Get<ChickenService>()).Message);

                factory.AutoRegisterUnknownTypes = true;
                Assert.Same(services.Get<Disposable>(), services.Get<Disposable>());
                Assert.Null(services.TryGet<IClock>());
                Assert.Null(services.TryGet(typeof(Request), ServiceCreationPolicy.None));
            }
        }

        [Fact]
        public void ContainerDisposesWhatItOwnsOnceAndReleasesAnEndedScope()
        {
            var owned = new Disposable();
            var external = new Disposable();
            var detached = new Disposable();
            var scoped = new Disposable();
            var services = new ServiceContainer();
            var child = new ServiceContainer(services);
            services.Add(new Service { Id = "owned", Instance = owned });
            services.Add(new Service { Id = "external", Instance = external, OwnedBy = ServiceOwnership.Externally });
            services.Add(new Service { Id = "detached", Instance = detached });
            Assert.Throws<InvalidOperationException>(() => services.Add(new Service { Id = "OWNED" }));
            child.BeginScope((ServiceScope)"job");
            child.Add(new Service { Id = "scoped", Instance = scoped, Scope = (ServiceScope)"job", Creator = (c, t) => new Disposable() });

            Assert.Same(owned, child.TryGet("owned", ServiceCreationPolicy.None));
            Assert.True(child.IsInScope(ServiceScope.Root) && !child.HasScope(ServiceScope.Root));
            child.EndScope((ServiceScope)"job");
            Assert.Equal(1, scoped.Disposed);
            Assert.Null(child.TryGet("scoped", ServiceCreationPolicy.None));
            Assert.NotSame(scoped, child.TryGet("scoped", ServiceCreationPolicy.Revive));

            Assert.Same(detached, services.Detach("detached").Instance);
            services.Dispose();
            services.Dispose();

            Assert.Equal(new[] { 1, 0, 0 }, new[] { owned.Disposed, external.Disposed, detached.Disposed });
            Assert.Throws<ObjectDisposedException>(() => services.TryGet("owned", ServiceCreationPolicy.None));
        }
    }
}
