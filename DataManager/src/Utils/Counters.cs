using Core;
using Core.tree;
using System;

namespace DataManager.Utils
{
    /// <summary>
    /// Lookups walk from a node up through its ancestors to the nearest node whose info carries a
    /// model counter.
    /// </summary>
    public static class Counters
    {
        /// <summary>
        /// Узел, отвечающий за счет в модели. 
        /// </summary>
        /// <param name="model">Модель</param>
        /// <param name="guid">Узел, относительно которого ищем</param>
        /// <param name="infoType">Тип информации в счетчике. Если null - подходит любой счетчик</param>
        /// <param name="onlyParent">Начинать с родительского узла</param>
        /// <returns>null, если либо не нашли узел типа counter, либо не нашли счетчик с нужной инфой</returns>
        static CustomTreeNode GetNodeCounter(IDataModel model, Guid guid, Type infoType, bool onlyParent)
        {
            var node = model.GetNode(guid);

            // When onlyParent is set, the starting node is skipped and only its ancestors are
            // tested.
            if (!onlyParent)
            {
                var countObj = node.Info as IContainModelCounter;
                if (countObj != null)
                {
                    // A null type accepts the first counter node found without checking what the
                    // counter holds.
                    if (infoType == null)
                    {
                        return node;
                    }
                    else
                    {
                        IModelCounter counter = countObj.GetCounter();
                        if (counter.ContainsType(infoType))
                            return node;
                    }
                }
            }


            // The recursive call goes through the three-argument overload, which resets onlyParent
            // to false, so the parent itself is tested. The walk returns null once it passes the
            // root.
            if (node.ParentNode != null)
            {
                return GetNodeCounter(model, node.ParentGuid, infoType);
            }

            return null;
        }

        /// <param name="model">Модель</param>
        /// <param name="guid">Узел, относительно которого ищем</param>
        /// <returns>null, если либо не нашли узел типа counter, либо не нашли счетчик с нужной инфой</returns>
        public static CustomTreeNode GetNodeCounter(IDataModel model, Guid guid)
        {
            // The search starts at the node itself, so a counter node finds its own counter.
            return GetNodeCounter(model, guid, null, false);
        }

        /// <param name="model">Модель</param>
        /// <param name="guid">Узел, относительно которого ищем</param>
        /// <param name="infoType">Тип информации в счетчике</param>
        /// <returns>null, если либо не нашли узел типа counter, либо не нашли счетчик с нужной инфой</returns>
        public static CustomTreeNode GetNodeCounter(IDataModel model, Guid guid, Type infoType)
        {
            return GetNodeCounter(model, guid, infoType, false);
        }

        /// <param name="model">Модель</param>
        /// <param name="guid">Узел, относительно которого ищем</param>
        /// <param name="infoType">Тип информации в счетчике</param>
        /// <param name="onlyParent">Начинать с родительского узла</param>
        /// <returns>null, если либо не нашли узел типа counter, либо не нашли счетчик с нужной инфой</returns>
        public static IModelCounter GetCounter(IDataModel model, Guid guid, Type infoType, bool onlyParent)
        {
            // Any node returned here has info that implements IContainModelCounter.
            CustomTreeNode c = GetNodeCounter(model, guid, infoType, onlyParent);
            if (c == null)
                return null;

            IContainModelCounter info = c.Info as IContainModelCounter;
            if (info != null)
            {
                return info.GetCounter();
            }
            return null;
        }

        /// <param name="model">Модель</param>
        /// <param name="guid">Узел, относительно которого ищем</param>
        /// <param name="infoType">Тип информации в счетчике</param>
        public static IModelCounter GetCounter(IDataModel model, Guid guid, Type infoType)
        {
            return GetCounter(model, guid, infoType, false);
        }
    }
}
