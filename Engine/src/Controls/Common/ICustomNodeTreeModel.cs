using System;
using System.Drawing;
using Aga.Controls.Tree;
using Core.tree;
using DataManager;

namespace Engine.Controls.Common
{
    /// <summary>
    /// In CommonTreeModel each Add returns the new node as IGuid, to be passed back as a parent; a
    /// null or unknown parent puts the node at the top level.
    /// </summary>
    public interface ICustomNodeTreeModel
    {
        //Очистка
        void Clear();

        //Добавление в корень нового элемента с guid = perent. 
        IGuid Add(string text);

        //Добавление в определённый подузел
        IGuid Add(string text, int typeWeight, int itemWeight, IGuid parentGuid);

        //Добавление в корень с картинкой
        IGuid Add(string text, int typeWeight, int itemWeight, Image image);

        //Добавление в определённый подузел с картинкой
        IGuid Add(string text, int typeWeight, int itemWeight, Image image, IGuid parentGuid);

        //Добавление в определённый подузел с запомненным guid и картинкой
        IGuid Add(Guid nodeGuid, string text, int typeWeight, int itemWeight, Image image, IGuid parentGuid);

        //Добавление в определённый подузел с запомненным renderable и картинкой
        IGuid Add(CustomTreeNode node, string text, IGuid parentGuid);

        //Добавление в определённый подузел с запомненным renderable и картинкой
        IGuid Add(CustomTreeNode node, string text, Image image, IGuid parentGuid);

        //Удаление узла полдерева
        void Remove(IGuid guid);
        /// <summary>
        /// Same as Remove(IGuid) for a raw GUID: the first match in depth-first order goes, with
        /// its subtree.
        /// </summary>
        void Remove(Guid guid);

        //Поиск узла поддерева
        Node FindNodeByGuid(Guid guid);
    }
}
