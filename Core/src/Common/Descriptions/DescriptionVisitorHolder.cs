using System.Collections.Generic;

using Core.tree.Utils;

namespace Core.Common.Descriptions
{
    /// <summary>Держатель визиторов для построения описания ноды</summary>
    public static class DescriptionVisitorHolder
    {
        /// <summary>Словарь для установленных визиторов, который не зависимы для всех описаний</summary>
        private static readonly Dictionary<int, IVisitor<DescriptionContext>> VisitorsFromTreePage = new Dictionary<int, IVisitor<DescriptionContext>>();

        /// <summary>Добавляет визитор который строит текстовое описание </summary>
        /// <param name="viewMode">Режим для которого добавлен визитор</param>
        /// <param name="visitor">Визитор</param>
        public static void AddVisitor(int viewMode, IVisitor<DescriptionContext> visitor)
        {
            // Registering a mode that is already present replaces its visitor. Removing it first
            // keeps Dictionary.Add from throwing on a duplicate key.
            if (VisitorsFromTreePage.ContainsKey(viewMode))
            {
                VisitorsFromTreePage.Remove(viewMode);
            }

            VisitorsFromTreePage.Add(viewMode, visitor);
        }

        /// <summary>Возвращает визитор который строит текстовое описание </summary>
        /// <param name="viewMode">Режим для которого получается визитор</param>
        /// <exception cref="Core.Common.Descriptions.NoRegisteredVisitorException">В случае, если визитор не найден</exception>
        /// <returns>Визитор который строит текстовое описание</returns>
        public static IVisitor<DescriptionContext> GetVisitor(int viewMode)
        {
            IVisitor<DescriptionContext> visitor;
            try
            {
                // A mode with no visitor raises NoRegisteredVisitorException with the mode, and
                // the KeyNotFoundException becomes its inner exception.
                visitor = VisitorsFromTreePage[viewMode];
            }
            catch (KeyNotFoundException e)
            {
                throw new NoRegisteredVisitorException(viewMode, e);
            }

            return visitor;
        }
    }
}
