using System.Reflection;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Base of the surrogates of a type's members.
    /// </summary>
    public abstract class MemberSurrogateBase
    {
        protected MemberSurrogateBase(MemberInfo member)
        {
            Member = member;
        }

        public MemberInfo Member { get; private set; }

        public abstract object GetValue(object instance);
    }
}
