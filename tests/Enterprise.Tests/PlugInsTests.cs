/*
 * Tests the plug-in lifecycle. A plug-ins section is parsed into a collection, Init hands each
 * plug-in its own XML element and the services, Load lets it fetch services, and Dispose ends it
 * and empties the collection. An assembly named in the section, or the assembly of a plug-in added
 * as an instance, contributes its exports; here that is an AppClock for IClock. Missing or failing
 * plug-ins are skipped when marked optional, and they stop parsing or loading when required.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using update.Lib.ComponentModel;
using update.Lib.Contracts.Hosting;
using update.Lib.Contracts.Services;
using update.Lib.Extensions;
using Xunit;

namespace Enterprise.Tests
{
    public class PlugInsTests
    {
        /// <summary>A plug-in as a plug-ins section names it: its settings are the children of its element.</summary>
        public sealed class GreeterPlugIn : PlugInBase
        {
            /// <summary>
            /// Set in Init from the Greeting child of the plug-in's own element; null when there is
            /// no such child.
            /// </summary>
            public string Greeting { get; private set; }

            /// <summary>
            /// Fetched in Load, after Init has given the plug-in its services.
            /// </summary>
            public IClock Clock { get; private set; }

            protected override void Init(XPathNavigator settingsNavigator)
            {
                Greeting = settingsNavigator.SelectSingleNode("Greeting")?.Value;
            }

            protected override void Load()
            {
                Clock = Services.Get<IClock>();
            }
        }

        public sealed class FailingPlugIn : PlugInBase
        {
            protected override void Load()
            {
                throw new InvalidOperationException("cannot load");
            }
        }

        /// <summary>A plug-in added as an instance: its assembly (this one) exports <see cref="AppClock"/>.</summary>
        public sealed class InstancePlugIn : PlugInBase
        {
        }

        /// <summary>
        /// Add reads the PlugIn children of the navigator's element; a required plug-in whose type
        /// cannot be resolved already throws here.
        /// </summary>
        private static PlugInsCollection Parse(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            var plugIns = new PlugInsCollection();
            plugIns.Add(doc.DocumentElement.CreateNavigator());
            return plugIns;
        }

        private static ServiceContainer CreateServices()
        {
            var services = new ServiceContainer();
            // Services are added into the application scope opened here; the service factory is
            // what later resolves IClock to an exported type.
            services.BeginScope(ServiceContainerFactory.ApplicationScope);
            services.Add(new Service { Id = typeof(IServiceFactory), Instance = new ServiceFactory() });
            return services;
        }

        [Fact]
        public void PlugInsSectionCreatesInitializesLoadsAndDisposesItsPlugIns()
        {
            // GreeterPlugIn is named twice, yet only one instance results, and it keeps the first
            // element's Greeting, "Hello". The bare assembly element brings in this assembly's
            // exports.
            PlugInsCollection plugIns = Parse(
                "<PlugIns>" +
                "<PlugIn type='Enterprise.Tests.PlugInsTests+GreeterPlugIn, Enterprise.Tests'><Greeting>Hello</Greeting></PlugIn>" +
                "<PlugIn assembly='Enterprise.Tests'/>" +
                "<PlugIn type='Enterprise.Tests.PlugInsTests+GreeterPlugIn, Enterprise.Tests'><Greeting>again</Greeting></PlugIn>" +
                "</PlugIns>");
            using (ServiceContainer services = CreateServices())
            {
                plugIns.Init(services);
                plugIns.Load();

                GreeterPlugIn plugIn = plugIns.OfType<GreeterPlugIn>().Single();
                Assert.Equal(PlugInState.Loaded, plugIn.State);
                Assert.Equal("Hello", plugIn.Greeting);
                // IClock resolves to AppClock because the assembly element exported it.
                Assert.IsType<AppClock>(plugIn.Clock);

                plugIns.Dispose();
                Assert.Equal(PlugInState.Disposed, plugIn.State);
                // Dispose leaves the plug-ins in the Disposed state and removes them from the
                // collection.
                Assert.Empty(plugIns);
            }
        }

        [Fact]
        public void PlugInAddedAsAnInstanceRegistersTheExportsOfItsAssembly()
        {
            var plugIn = new InstancePlugIn();
            var environment = new DefaultHostingEnvironment();
            environment.PlugIns.Add(plugIn);
            // Init with no settings still initializes and loads the plug-in added in code and
            // registers its assembly's exports.
            environment.Init(null);
            try
            {
                Assert.Equal(PlugInState.Loaded, plugIn.State);
                Assert.IsType<AppClock>(environment.Services.Get<IServiceFactory>().CreateInstance(typeof(IClock)));
            }
            finally
            {
                environment.Dispose();
            }
        }

        [Fact]
        public void OptionalPlugInsThatFailAreSkippedRequiredOnesStopTheLoad()
        {
            const string failing = "type='Enterprise.Tests.PlugInsTests+FailingPlugIn, Enterprise.Tests'";
            PlugInsCollection plugIns = Parse(
                "<PlugIns>" +
                "<PlugIn type='Enterprise.Tests.NoSuchPlugIn' required='false'/>" +
                "<PlugIn " + failing + " required='false'/>" +
                "<PlugIn type='Enterprise.Tests.PlugInsTests+GreeterPlugIn, Enterprise.Tests' required='true'/>" +
                "</PlugIns>");
            using (ServiceContainer services = CreateServices())
            {
                plugIns.Init(services);
                plugIns.Load();

                // Three elements give two plug-ins. The unresolvable optional type is dropped, the
                // failing optional one stays Initialized because its Load threw, and the required
                // greeter is Loaded.
                Assert.Equal(new[] { PlugInState.Initialized, PlugInState.Loaded }, plugIns.Cast<PlugInBase>().Select(p => p.State).ToArray());
                // Load is reached through IPlugIn because PlugInBase's Load is protected; loading
                // the already loaded greeter a second time throws.
                Assert.Throws<InvalidOperationException>(() => ((IPlugIn)plugIns.Last()).Load());
            }

            // Without a required attribute a plug-in counts as required, so an unknown type now
            // throws during parsing.
            Assert.Throws<InvalidOperationException>(() => Parse("<PlugIns><PlugIn type='Enterprise.Tests.NoSuchPlugIn'/></PlugIns>"));
            PlugInsCollection required = Parse("<PlugIns><PlugIn " + failing + "/></PlugIns>");
            using (ServiceContainer services = CreateServices())
            {
                required.Init(services);
                // A required plug-in's failure is not swallowed: the collection's Load throws an
                // InvalidOperationException carrying the plug-in's message.
                Assert.Equal("cannot load", Assert.Throws<InvalidOperationException>(() => required.Load()).Message);
            }
        }
    }
}
