namespace Cyrovio.Common.BusinessLayer
{
    using System.Data.Entity;

    /// <summary>
    /// A manager holds one context; every object it makes and every list it returns shares it.
    /// </summary>
    public abstract class BaseManager<TContext> where TContext : DbContext
    {
        protected BaseManager(TContext context)
        {
            Context = context;
        }

        protected TContext Context { get; private set; }
    }
}
