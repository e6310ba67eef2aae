using System;
using Core.Events;
using System.Collections.Generic;


namespace Engine.Events
{
    /// <summary>
    /// Loads event descriptors: all of them, limited to count, by page, or filtered by Guid.
    /// </summary>
    public interface IEventsLoader
    {
        IList<CustomEventDescriptor> GetEvents();   // возвращает все события
        IList<CustomEventDescriptor> GetEvents(Int32 count);       // count записей события
        IList<CustomEventDescriptor> GetEvents(Int32 count, Int32 pageNumber);     // count записей с заданной страницы
        IList<CustomEventDescriptor> GetEvents(Guid guid, Int32 count);       // события для guid
        IList<CustomEventDescriptor> GetEvents(Guid guid, Int32 count, Int32 pageNumber);  // события для guid, с заданной страницы Int32
    }
}
