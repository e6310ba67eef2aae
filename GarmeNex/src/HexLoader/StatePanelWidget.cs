/*
 * Runs a step-by-step wizard: the current step is an IState panel in the upper cell of a two-row
 * table, with Back, Next and Exit buttons below it. OnNextState puts a panel in place, subscribes
 * to its NextState and EnableActions events, caches it by GUID, sets the buttons from its actions
 * and then calls AfterAventSet. Button clicks go to the current state's Next or Back, and the
 * state moves the wizard on by raising NextState with another panel. The adapter, address, tree
 * nodes, factory and device name are held here so step panels can read them through the Get
 * methods. SetResult decides which DialogResult the Exit button reports.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core;
using Core.Programmers;
using Core.tree;

namespace GarmeNex.HexLoader
{
    /// <summary>
    /// Форма визарда программирования устройства 
    /// определенного в TelveNia Hub Console
    /// </summary>
    public class StatePanelWidget : UserControl, IWidget
    {
        /// <summary>
        /// Assigned to buttonExit in both constructors and exposed through CancelButton.
        /// </summary>
        private readonly Button cancelButton;
        /// <summary>
        /// Every panel shown so far, keyed by IState.GetGuid(); entries are never removed, and all
        /// of them are disposed with this control.
        /// </summary>
        private readonly Dictionary<Guid, UserControl> states = new Dictionary<Guid, UserControl>();
        private IAdapter adapter;
        private IAddres addres;
        private BaseAdapterFactory adapterFactory;
        private CustomTreeNode adapterNode;
        private CustomTreeNode currNode;
        /// <summary>
        /// Starts true while the designer gives Exit DialogResult.Cancel; only SetResult updates
        /// the flag and the button together.
        /// </summary>
        private bool result = true;
        private IState state;

        private Panel panel1;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox groupBox1;
        private Button buttonExit;
        private Button buttonNext;
        private Button buttonBack;

        /// <summary>
        /// По существу кнопка выхода, 
        /// предназначен что бы можно было его переопределить в любой момент.
        /// </summary>
        public Button CancelButton
        {
            get { return cancelButton; }
        }

        /// <summary>
        /// Узел адаптера в дереве TelveNia Hub Console
        /// </summary>
        public CustomTreeNode AdapterNode
        {
            get { return adapterNode; }
            set { adapterNode = value; }
        }

        /// <summary>
        /// Фабрика адаптеров BaseAdapter
        /// </summary>
        public BaseAdapterFactory AdapterFactory
        {
            get { return adapterFactory; }
            set { adapterFactory = value; }
        }

        /// <summary>
        /// Адаптер функционального блока устройства. 
        /// Используется дочерними панелями.
        /// </summary>
        public IAdapter Adapter
        {
            get { return adapter; }
            set { adapter = value; }
        }

        /// <summary>
        /// Адрес устройства. Используется дочерними панелями.
        /// </summary>
        public IAddres Addres
        {
            get { return addres; }
            set { addres = value; }
        }

        /// <summary>
        /// Текущий узел дерева. Используется дочерними панелями.
        /// </summary>
        public CustomTreeNode CurrNode
        {
            get { return currNode; }
            set { currNode = value; }
        }

        /// <summary>
        /// Имя программируемого устройства
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Возвращает или устанавлируемый панель в которой
        /// реализуется одна из логических операций.
        /// </summary>
        public IState State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// Replaces the designer's hard-coded captions with localized text; it runs from
        /// OnCreateControl, so it happens after the constructor has already shown the first panel.
        /// </summary>
        private void InitializeComponentStringsLoc()
        {           
            buttonNext.Text = Localization.LocString.KeyToString("@+StatePanelWidget.DesignerID8");
            buttonBack.Text = Localization.LocString.KeyToString("@+StatePanelWidget.DesignerID18");
            buttonExit.Text = Localization.LocString.KeyToString("@+BaseBshesEventParserID358");
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            InitializeComponentStringsLoc();
        }
        /// <summary>
        /// Создает визард программирования устройства заданного
        /// в TelveNia Hub Console
        /// </summary>
        /// <param name="state">панель, с которой будет начинаться работа TelveNia.HexLoader</param>        
        public StatePanelWidget(UserControl state)
        {
            // InitializeComponent has to come first because OnNextState uses tableLayoutPanel1 and
            // the buttons.
            InitializeComponent();
            cancelButton = buttonExit;
            OnNextState(state);
        }

        /// <summary>
        /// Необходим для defoult constructor в PropertyGrid 
        /// </summary>
        public StatePanelWidget()
        {
            InitializeComponent();
            cancelButton = buttonExit;
            // Starts on a WarningPanel that gets this widget and null.
            OnNextState(new WarningPanel(this, null));
        }

        /// <summary>
        /// Освобождает ресурсы, используемые визардом программирования
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes every cached panel, including the one on screen, before the base disposes
            // its child controls.
            foreach (KeyValuePair<Guid, UserControl> kvp in states)
            {
                 kvp.Value.Dispose();
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Throws on null, and does nothing if s is not an IState or is already the current state.
        /// This means a state that raises NextState with itself is not subscribed or added a second
        /// time.
        /// </summary>
        private void OnNextState(UserControl s)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s");
            }
            if (s is IState && State != s)
            {
                State = s as IState;
                State.NextState += OnNextState;
                State.EnableActions += OnEnableActions;
                // The previous step is found by the name "panel" and removed, so cell (0,0) only
                // ever holds one step; the removed control stays alive in states.
                if (tableLayoutPanel1.Controls.ContainsKey("panel"))
                    tableLayoutPanel1.Controls.RemoveByKey("panel");
                tableLayoutPanel1.Controls.Add(s, 0, 0);
                s.Dock = DockStyle.Fill;
                s.Location = new System.Drawing.Point(3, 3);
                // The name is set here so that the next call can find this panel by key and remove
                // it.
                s.Name = "panel";
                s.Size = new System.Drawing.Size(338, 187);
                s.TabIndex = 1;
               
                // A panel whose GUID is already cached is shown, but the first panel stored for
                // that GUID is kept.
                if (!states.ContainsKey(State.GetGuid()))
                    states.Add(State.GetGuid(), s);

                // Buttons are set before AfterAventSet, so the state can still change them there
                // by raising EnableActions.
                ChangeButtons(State.GetActions());
                State.AfterAventSet();
            }
        }
        /// <summary>
        /// Lets the current state change which buttons are enabled while its step is showing.
        /// </summary>
        private void OnEnableActions(List<Actions> actions)
        {
            ChangeButtons(actions);
        }

        /// <summary>
        /// Disables all three buttons and then enables one for each listed action. For example,
        /// {Back, Next} leaves Exit disabled, an empty list disables everything, duplicates do no
        /// harm and other values are ignored.
        /// </summary>
        private void ChangeButtons(IEnumerable<Actions> actions)
        {
            buttonNext.Enabled = false;
            buttonBack.Enabled = false;
            buttonExit.Enabled = false;
            foreach (Actions action in actions)
            {
                switch (action)
                {
                    case Actions.Back:
                        buttonBack.Enabled = true;
                        break;
                    case Actions.Next:
                        buttonNext.Enabled = true;
                        break;
                    case Actions.Exit:
                        buttonExit.Enabled = true;
                        break;
                }
            }
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            Next();
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            Back();
        }

        /// <summary>
        /// Возвращает адаптер 
        /// используемый для создания функциональных блоков 
        /// определенных в TelveNia
        /// </summary>
        public IAdapter GetAdapter()
        {
            return Adapter;
        }

        /// <summary>
        /// Возвращает адрес устройства, для которого устанавлена
        /// текущая прошивка
        /// </summary>
        public IAddres GetAddres()
        {
            return Addres;
        }

        /// <summary>
        /// Возвращает узел адаптера
        /// </summary>
        public CustomTreeNode GetAdapterNode()
        {
            return adapterNode;
        }


        /// <summary>
        /// Возвращает текущий узел адаптера
        /// </summary>
        public CustomTreeNode GetCurrentNode()
        {
            return currNode;
        }

        /// <summary>
        /// Возвращает фабрику адаптеров
        /// </summary>
        public BaseAdapterFactory GetAdapterFactory()
        {
            return AdapterFactory;
        }

        /// <summary>
        /// Устанавливает фабрику адаптеров
        /// </summary>
        public void SetAdapterFactory(BaseAdapterFactory nf)
        {
            adapterFactory = nf;
        }
        /// <summary>
        /// Устанавлирует адаптер передачи данных
        /// </summary>
        public void SetAdapter(IAdapter adapter)
        {
            Adapter = adapter;
        }
        /// <summary>
        /// Устнавлирует узел адаптера. Используется
        /// функціональным блоками
        /// </summary>
        public void SetAdapterNode(CustomTreeNode node)
        {
            adapterNode = node;
        }

        /// <summary>
        /// Устанавливает адресс устройства
        /// с которым будет произодиться работа
        /// </summary>
        public void SetAddres(IAddres addres)
        {
            Addres = addres;
        }

        /// <summary>
        /// Переход к следующей панели
        /// </summary>
        public void Next()
        {
            // Only forwards the click to the current state; any move to another panel comes back
            // through its NextState event.
            state.Next();
        }

        /// <summary>
        /// Переход назад
        /// </summary>
        public void Back()
        {
            // Same as Next: the state decides where Back leads.
            state.Back();
        }

        /// <summary>
        /// Установка результата после завершения работы визарда
        /// </summary>
        public void SetResult(bool result)
        {
            // true makes Exit report DialogResult.OK and false makes it report Cancel, so a host
            // dialog closed by Exit receives the matching result.
            this.result = result;
            if (result == true)
                buttonExit.DialogResult = DialogResult.OK;
            else buttonExit.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Получение флага выполнения операции визардом
        /// </summary>
        public bool GetResult()
        {
            return result;
        }

        public string GetDeviceName()
        {
            return DeviceName;
        }

        /// <summary>
        /// Row 0 fills the remaining height for the step panel, and row 1 is fixed at 60 pixels for
        /// the button group.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new TableLayoutPanel();
            panel1 = new Panel();
            groupBox1 = new GroupBox();
            buttonExit = new Button();
            buttonNext = new Button();
            buttonBack = new Button();
            tableLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();

            // tableLayoutPanel1
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(panel1, 0, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 60F));
            tableLayoutPanel1.Size = new System.Drawing.Size(494, 329);
            tableLayoutPanel1.TabIndex = 0;

            // panel1
            panel1.Controls.Add(groupBox1);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(3, 272);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(488, 54);
            panel1.TabIndex = 0;

            // groupBox1
            groupBox1.Controls.Add(buttonExit);
            groupBox1.Controls.Add(buttonNext);
            groupBox1.Controls.Add(buttonBack);
            groupBox1.Dock = DockStyle.Fill;
            groupBox1.Location = new System.Drawing.Point(0, 0);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(488, 54);
            groupBox1.TabIndex = 3;
            groupBox1.TabStop = false;

            // buttonExit
            buttonExit.Anchor = AnchorStyles.None;
            buttonExit.DialogResult = DialogResult.Cancel;
            buttonExit.Location = new System.Drawing.Point(401, 19);
            buttonExit.Name = "buttonExit";
            buttonExit.Size = new System.Drawing.Size(75, 23);
            buttonExit.TabIndex = 4;
            buttonExit.Text = "Выход";
            buttonExit.UseVisualStyleBackColor = true;

            // buttonNext
            buttonNext.Anchor = AnchorStyles.Right;
            buttonNext.Location = new System.Drawing.Point(320, 19);
            buttonNext.Name = "buttonNext";
            buttonNext.Size = new System.Drawing.Size(75, 23);
            buttonNext.TabIndex = 3;
            buttonNext.Text = "Далее";
            buttonNext.UseVisualStyleBackColor = true;
            buttonNext.Click += buttonNext_Click;

            // buttonBack
            buttonBack.Anchor = AnchorStyles.Right;
            buttonBack.Location = new System.Drawing.Point(239, 19);
            buttonBack.Name = "buttonBack";
            buttonBack.Size = new System.Drawing.Size(75, 23);
            buttonBack.TabIndex = 2;
            buttonBack.Text = "Назад";
            buttonBack.UseVisualStyleBackColor = true;
            buttonBack.Click += buttonBack_Click;

            // StatePanelWidget
            Controls.Add(tableLayoutPanel1);
            Name = "StatePanelWidget";
            Size = new System.Drawing.Size(494, 329);
            tableLayoutPanel1.ResumeLayout(false);
            panel1.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
