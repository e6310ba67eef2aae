using System;
using System.Collections.Generic;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Core.tree.Utils;
using Core.Common.Descriptions;

namespace Engine.Commands
{
    /// <summary>
    /// Базовая команда для удаления узла 
    /// </summary>
    public abstract class RemoveNode : BaseCommand
    {
        /// <summary>
        /// Возвращает визитор удаления
        /// </summary>
        /// <returns>визитор удаления</returns>
        protected abstract RemoveVisitor GetVisitor();

        /// <summary>
        /// Возращает видимый режим дерева
        /// </summary>
        /// <returns>видимый режим дерева</returns>
        protected abstract int GetViewMode();

        /// <summary>
        /// Контроллер данных
        /// </summary>
        protected readonly DataController dc = ApplicationManager.Instance.GetDataController();

        /// <summary>
        /// Конструктор
        /// </summary>
        protected RemoveNode()
        {
            // Confirmation is on by default. Callers must set SilentMode to skip the question.
            SilentMode = false;            
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="key">ключ к локализации</param>
        protected RemoveNode(string key) : base(key)
        {
            SilentMode = false;   
        }

        #region ISimpleCommand Members
        /// <summary>
        /// GetIconKey возвращает ключ иконки к команде
        /// </summary>
        /// <returns></returns>
        public override string GetIconKey()
        {
            return "ICO_DELETE";
        }


        #endregion

        /// <summary>
        /// Возвращает текст вопроса об удалении
        /// </summary>
        /// <returns></returns>
        protected virtual string GetMessage(CustomTreeNode node)
        {
            return Localization.LocString.KeyToString("Engine.Questions.Delete");
        }

        /// <summary>
        /// Готовность команде работать в бесшумном режиме(без вопросов об удалении)
        /// </summary>
        private bool silentMode;

        /// <summary>
        /// свойство бесшумного режима(без вопросов об удалении)
        /// </summary>
        public bool SilentMode
        {
            get { return silentMode; }
            set { silentMode = value; }
        }

        /// <summary>
        /// Получает контроллер данных
        /// </summary>
        /// <returns></returns>
        protected static DataController GetDataController()
        {
            return ApplicationManager.Instance.GetDataController();
        }

        /// <summary>
        /// Дополнительный вопрос об удаления до выполнения команды
        /// Может быть переопределен наследниками
        /// </summary>
        /// <param name="node">удаляемый узел</param>
        /// <returns>true - продолжать удаление</returns>
        protected virtual bool BeforeRemoveQuestion(CustomTreeNode parentNode, CustomTreeNode node)
        {
            return true;
        }

        /// <summary>
        /// Дополнительный вопрос об удаления после выполнения команды
        /// Может быть переопределен наследниками
        /// </summary>
        /// <param name="node">удаляемый узел</param>
        /// <returns>true - продолжать удаление</returns>
        protected virtual bool AfterRemoveQuestion(CustomTreeNode parentNode, CustomTreeNode node)
        {
            return true;
        }

        /// <summary>
        /// Фунция обработки
        /// </summary>
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // A refusal in BeforeRemoveQuestion, the confirmation box or AfterRemoveQuestion
            // returns from the whole method, so the remaining pairs are not removed either. An
            // exception only abandons the current pair.
            foreach (PairGuids guid_pairs in nodesGuid)
            {
                PairGuids guid_pair = guid_pairs;
                try
                {
                    Guid parentGuid = guid_pair.ParentGuid;
                    // получаем удаляемый узел
                    CustomTreeNode node = GetDataController().GetNode(this, guid_pair.NodeGuid);
                    // A node that does not resolve is skipped without any question, and result
                    // stays as it was for this pair.
                    if (node == null) continue;

                    CustomTreeNode parentNode = GetDataController().GetNode(this, parentGuid);

                    // инициализируем визитор итератора удаления
                    RemoveVisitor visitor = GetVisitor();

                    // дополнительный вопрос об удаления до выполнения команды
                    if (!BeforeRemoveQuestion(parentNode, node)) return;

                    // общий вопрос об удаления и описание
                    if (!SilentMode)
                    {
                        // This local dc hides the DataController field of the same name inside
                        // this block.
                        DescriptionContext dc = new DescriptionContext(parentNode);
                        // GetMessage(node) is used as the format string with titleText as argument
                        // {0}. An override with any other placeholder makes string.Format throw,
                        // which is then logged below.
                        IVisitor<DescriptionContext> desc_visitor = DescriptionVisitorHolder.GetVisitor(GetViewMode());
                        // получаем описание удаляемого элемента
                        node.AcceptVisitor(dc, desc_visitor);
                        // Falls back to the node's own text when the description visitor sets no
                        // NodeText.
                        string titleText = dc.NodeText != null ? dc.NodeText.ToString() : node.Text;

                        // Вопрос: удалить?
                        if (System.Windows.Forms.MessageBox.Show(
                                                string.Format(
                                                    GetMessage(node), titleText),
                                                Localization.LocString.KeyToString("Engine.Questions.ConfirmDeleteTitle"),
                                                System.Windows.Forms.MessageBoxButtons.YesNo,
                                                System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes) return;

                    }

                    // дополнительный вопрос об удаления после выполнения команды
                    if (!AfterRemoveQuestion(parentNode, node)) return;

                    // Выполняем удаление
                    node.AcceptVisitor(parentNode, visitor);
                }
                catch (Exception ex)
                {
                    // The error is only logged, and the loop continues with the next pair.
                    ApplicationManager.Instance.GetLogger().Error(string.Empty, ex);
                }
                // Reached after a removal and also after a logged exception, so result becomes
                // OkResult in both cases. Skipped nodes and early returns do not change it.
                result = new OkResult();
                
            }
        }

        /// <summary>
        /// возвращает параметры команды
        /// </summary>
        /// <returns></returns>
        public override BaseParams GetParametrs()
        {
            return new BaseParams();
        }
    }
}
