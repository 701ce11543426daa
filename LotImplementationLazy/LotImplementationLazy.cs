public class LotImplementationLazy : Lazy.Example.LotImplementation
{
    public Lazy.LazyObjectModel __lazyModel;

    /// <summary>
    /// Model describes the runtime type's direct base, so subclasses shift it.
    /// </summary>
    public LotImplementationLazy()
    {
        // Set up a LazyObjectModel instance for the Lazy run-time system.
        __lazyModel = Lazy.LazyFactory.GetObjectModel(GetType().BaseType);
    }
}
