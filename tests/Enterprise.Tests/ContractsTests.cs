/*
 * Checks the value semantics of the contract identifier types: ErrorUid, ServiceId, ServiceScope
 * and StatSeqNo as equatable keys, plus conversion between core error codes and ErrorUid. Both
 * contract namespaces define an ErrorUids class, so each is given an alias.
 */
using System.Collections.Generic;
using update.Crm.Core.Contracts;
using update.Lib.Contracts;
using CrmErrorUids = update.Crm.Core.Contracts.ErrorUids;
using ErrorUids = update.Lib.Contracts.ErrorUids;
using update.Lib.Contracts.Services;
using Xunit;

namespace Enterprise.Tests
{
    public class ContractsTests
    {
        [Fact]
        public void ErrorUidIsAKeyByFacilityAndCode()
        {
            var errors = new Dictionary<ErrorUid, string> { { ErrorUids.Default.NotFound, "not found" } };

            // The facility is compared without case, so "UPDATE.LIB" with code 1 finds the entry
            // keyed by Default.NotFound. A different code or a different facility misses.
            Assert.True(errors.ContainsKey(ErrorUid.From("UPDATE.LIB", 1)));
            Assert.False(errors.ContainsKey(ErrorUid.From("update.Lib", 2)));
            Assert.False(errors.ContainsKey(ErrorUid.From("update.Lib.Log", 1)));
            Assert.Equal(ErrorUids.Default.Cryptography.Code, ErrorUids.Settings.Cryptography.Code);
            // The same code under two facilities still gives unequal uids.
            Assert.NotEqual(ErrorUids.Default.Cryptography, ErrorUids.Settings.Cryptography);
        }

        [Fact]
        public void CoreErrorCodeRoundTripsThroughErrorUid()
        {
            ErrorUid uid = CrmErrorUids.FromCoreErrorCode(ErrorCode.NOTFOUND);

            Assert.Equal(ErrorCode.NOTFOUND, uid.GetCoreErrorCode());
            // The raw number -24 is expected to give back ErrorCode.NOTFOUND as well.
            Assert.Equal(ErrorCode.NOTFOUND, CrmErrorUids.FromCoreErrorCode(-24).GetCoreErrorCode());
            // A uid of the Lib facility has no core error code, so the conversion throws.
            Assert.Throws<System.InvalidOperationException>(() => ErrorUids.Default.NotFound.GetCoreErrorCode());
        }

        [Fact]
        public void ServiceIdFromTypeAndFromNameAreKeys()
        {
            // ServiceId converts implicitly from a Type and from a string. An id built from a type
            // equals the id of the type's full name.
            ServiceId byType = typeof(IServiceLocator);

            Assert.Equal(typeof(IServiceLocator), byType.Type);
            Assert.Equal((ServiceId)typeof(IServiceLocator).FullName, byType);
            // An id built only from a name carries no Type, and names are compared without case.
            Assert.Null(((ServiceId)"Transformers/Pdf").Type);
            Assert.Equal((ServiceId)"transformers/pdf", (ServiceId)"Transformers/Pdf");
            Assert.NotEqual((ServiceId)typeof(IServiceContainer), byType);
        }

        [Fact]
        public void ServiceScopeNoneIsEmptyAndNamedScopesCompareByName()
        {
            // None equals the scope made from an empty string, and a scope built from a type
            // prints as the type's full name.
            Assert.Equal(ServiceScope.None, (ServiceScope)string.Empty);
            Assert.True((ServiceScope)"update/Application" == (ServiceScope)"update/application");
            Assert.True(ServiceScope.Root != ServiceScope.None);
            Assert.Equal(typeof(update.Lib.Contracts.IApplication).FullName, ((ServiceScope)typeof(update.Lib.Contracts.IApplication)).ToString());
        }

        [Fact]
        public void StatSeqNoParsesWhatItWrites()
        {
            var no = new StatSeqNo(3, 42);

            // ToString and Parse are inverses, and an empty string parses to Invalid instead of
            // throwing.
            Assert.Equal(no, StatSeqNo.Parse(no.ToString()));
            Assert.Equal(3, no.StatNo);
            Assert.Equal(42, no.SeqNo);
            Assert.Equal(StatSeqNo.Invalid, StatSeqNo.Parse(string.Empty));
        }
    }
}
