/*
 * Registry of IEventParser objects keyed by a BuilderTypeEnum system type and either one event
 * code or a min–max code range, optionally narrowed by an info Type; GetEventParser looks a parser
 * up by code, system type and Type, and the factory is disposable.
 */
using System;

using Core.tree.TreeBuilders;

namespace Core.Events
{
    public interface IEventParserFactory : IDisposable
    {
        IEventParser GetEventParser(int eventCode, BuilderTypeEnum systemType, Type infoType);
        void Register(int eventCode, BuilderTypeEnum systemType, IEventParser parser);
        void Register(int minEventCode, int maxEventCode, BuilderTypeEnum systemType, IEventParser parser);
        void Register(int minEventCode, int maxEventCode, BuilderTypeEnum systemType, IEventParser parser, Type infoType);
        void Register(int eventCode, BuilderTypeEnum systemType, IEventParser parser, Type infoType);
    }
}
