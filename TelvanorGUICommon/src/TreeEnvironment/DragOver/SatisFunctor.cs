namespace Telvanor.GUI.Common.TreeEnvironment.DragOver
{
    /// <summary>
    /// Drag acceptance functor
    /// </summary>
    /// <typeparam name="TContext">types thats contains some info about obj</typeparam>
    /// <typeparam name="TElement">drag Element type</typeparam>
    /// <param name="context">info</param>
    /// <param name="entity">element</param>
    /// <returns>true or false</returns>
    public delegate bool SatisFunctor<TContext, TElement>(TContext context, TElement entity);
}
