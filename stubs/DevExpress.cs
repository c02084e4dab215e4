// Stand-in for the DevExpress WinForms controls, which can't be had here. It holds only the types
// and members that MessageManager calls, built on System.Windows.Forms so that they really work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.Utils
{
    /// <summary>Appearance settings; held, not drawn.</summary>
    public class AppearanceObject
    {
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBackColor { get; set; }
        public bool UseBorderColor { get; set; }
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public bool UseDefaultLookAndFeel { get; set; } = true;
    }
}

namespace DevExpress.XtraEditors
{
    using DevExpress.Utils;

    public class XtraForm : Form
    {
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Shows a plain Windows message box; the DevExpress one draws its own skinned dialog.
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }

    public class SimpleButton : Button
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    /// <summary>Designer-time settings of an editor; the ISupportInitialize pair does nothing.</summary>
    public class RepositoryItem : ISupportInitialize
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEditProperties Properties { get; }

        public CheckEdit()
        {
            Properties = new CheckEditProperties(this);
        }
    }

    public class CheckEditProperties : RepositoryItem
    {
        private readonly CheckEdit _Owner;

        internal CheckEditProperties(CheckEdit owner)
        {
            _Owner = owner;
        }

        public string Caption
        {
            get { return _Owner.Text; }
            set { _Owner.Text = value; }
        }

        public bool AutoWidth
        {
            get { return _Owner.AutoSize; }
            set { _Owner.AutoSize = value; }
        }
    }

    /// <summary>A row of radio buttons, one for each item; the first item starts selected.</summary>
    public class RadioGroup : FlowLayoutPanel
    {
        public RadioGroupProperties Properties { get; }
        public event EventHandler SelectedIndexChanged;

        public RadioGroup()
        {
            Properties = new RadioGroupProperties(this);
        }

        public int SelectedIndex
        {
            get
            {
                for (int i = 0; i < Controls.Count; i++)
                {
                    if (((RadioButton)Controls[i]).Checked) return i;
                }
                return -1;
            }
            set { ((RadioButton)Controls[value]).Checked = true; }
        }

        internal void AddItem(RadioGroupItem item)
        {
            RadioButton button = new RadioButton();
            button.Text = item.Description;
            button.AutoSize = true;
            button.Checked = Controls.Count == 0;
            button.CheckedChanged += delegate
            {
                if (button.Checked && SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
            };
            Controls.Add(button);
        }
    }

    public class RadioGroupProperties : RepositoryItem
    {
        public RadioGroupItemCollection Items { get; }

        internal RadioGroupProperties(RadioGroup owner)
        {
            Items = new RadioGroupItemCollection(owner);
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public class RadioGroupItem
    {
        public object Value { get; set; }
        public string Description { get; set; }

        public RadioGroupItem(object value, string description)
        {
            Value = value;
            Description = description;
        }
    }

    public class RadioGroupItemCollection
    {
        private readonly RadioGroup _Owner;

        internal RadioGroupItemCollection(RadioGroup owner)
        {
            _Owner = owner;
        }

        public void AddRange(RadioGroupItem[] items)
        {
            foreach (RadioGroupItem item in items) _Owner.AddItem(item);
        }
    }
}

namespace DevExpress.XtraGrid
{
    /// <summary>Shows its DataSource in a DataGridView, laid out by its MainView.</summary>
    public class GridControl : DataGridView, ISupportInitialize
    {
        private BaseView _MainView;

        public Control EmbeddedNavigator { get; } = new Control();
        public ViewCollection ViewCollection { get; }

        public GridControl()
        {
            ViewCollection = new ViewCollection(this);
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            RowHeadersVisible = false;
            // A checked box reaches the DataRow at once, not when the cell is left.
            CurrentCellDirtyStateChanged += delegate
            {
                if (IsCurrentCellDirty) CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            CellValueChanged += delegate(object sender, DataGridViewCellEventArgs e)
            {
                IEditableObject row = Rows[e.RowIndex].DataBoundItem as IEditableObject;
                if (row != null) row.EndEdit();
            };
            DataSourceChanged += delegate { if (_MainView != null) _MainView.PopulateColumns(); };
            DataBindingComplete += delegate { if (_MainView != null) _MainView.ApplyColumns(); };
        }

        public BaseView MainView
        {
            get { return _MainView; }
            set
            {
                _MainView = value;
                value.GridControl = this;
            }
        }

        /// <summary>
        /// Both do nothing in this stub; in DevExpress the control holds back its setup until
        /// EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class ViewCollection
    {
        private readonly GridControl _Grid;

        internal ViewCollection(GridControl grid)
        {
            _Grid = grid;
        }

        public void AddRange(BaseView[] views)
        {
            // Only the first view is kept, as MainView, and only when none is set; DevExpress
            // keeps every view in the collection.
            if (_Grid.MainView == null && views.Length > 0) _Grid.MainView = views[0];
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract class BaseView : Component, ISupportInitialize
    {
        public GridControl GridControl { get; set; }
        public string Name { get; set; }
        internal abstract void PopulateColumns();
        internal abstract void ApplyColumns();
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.Utils;

    public class GridView : BaseView
    {
        private readonly Dictionary<string, GridColumn> _Known = new Dictionary<string, GridColumn>();
        private readonly GridViewOptionsBehavior _OptionsBehavior;

        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridViewOptionsView OptionsView { get; } = new GridViewOptionsView();
        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        public GridView()
        {
            _OptionsBehavior = new GridViewOptionsBehavior(this);
        }

        public GridViewOptionsBehavior OptionsBehavior
        {
            get { return _OptionsBehavior; }
        }

        public int RowCount
        {
            get { return GridControl == null ? 0 : GridControl.Rows.Count; }
        }

        public void BestFitColumns()
        {
            GridControl.AutoResizeColumns();
        }

        /// <summary>One column for each field of the data source; a field seen before keeps its column.</summary>
        internal override void PopulateColumns()
        {
            Columns.Clear();
            foreach (PropertyDescriptor field in ListBindingHelper.GetListItemProperties(GridControl.DataSource))
            {
                GridColumn column;
                if (!_Known.TryGetValue(field.Name, out column))
                {
                    column = new GridColumn(this, field.Name);
                    _Known.Add(field.Name, column);
                }
                Columns.Add(column);
            }
            ApplyColumns();
        }

        /// <summary>Puts the captions and edit flags on the grid's columns.</summary>
        internal override void ApplyColumns()
        {
            if (GridControl == null) return;
            foreach (GridColumn column in Columns)
            {
                DataGridViewColumn shown = GridControl.Columns[column.FieldName];
                if (shown == null) continue;
                shown.HeaderText = column.Caption;
                shown.ReadOnly = !(OptionsBehavior.Editable && column.OptionsColumn.AllowEdit);
            }
        }
    }

    public class GridViewAppearances
    {
        public AppearanceObject FooterPanel { get; } = new AppearanceObject();
        public AppearanceObject GroupFooter { get; } = new AppearanceObject();
    }

    public class GridViewOptionsBehavior
    {
        private readonly BaseView _View;
        private bool _Editable = true;

        internal GridViewOptionsBehavior(BaseView view)
        {
            _View = view;
        }

        public bool AllowIncrementalSearch { get; set; }

        public bool Editable
        {
            get { return _Editable; }
            set
            {
                _Editable = value;
                _View.ApplyColumns();
            }
        }
    }

    public class GridViewOptionsView
    {
        public bool ColumnAutoWidth { get; set; }
        public bool ShowFooter { get; set; }
        /// <summary>
        /// Stored but never read, and false by default; DevExpress shows the group panel unless
        /// this is set false.
        /// </summary>
        public bool ShowGroupPanel { get; set; }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn
    {
        private readonly BaseView _View;
        private string _Caption;

        internal GridColumn(BaseView view, string fieldName)
        {
            _View = view;
            FieldName = fieldName;
            _Caption = fieldName;
            OptionsColumn = new OptionsColumn(view);
        }

        public string FieldName { get; }
        public OptionsColumn OptionsColumn { get; }

        public string Caption
        {
            get { return _Caption; }
            set
            {
                _Caption = value;
                _View.ApplyColumns();
            }
        }
    }

    public class OptionsColumn
    {
        private readonly BaseView _View;
        private bool _AllowEdit = true;

        internal OptionsColumn(BaseView view)
        {
            _View = view;
        }

        public bool AllowEdit
        {
            get { return _AllowEdit; }
            set
            {
                _AllowEdit = value;
                _View.ApplyColumns();
            }
        }
    }

    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly List<GridColumn> _Columns = new List<GridColumn>();

        public GridColumn this[string fieldName]
        {
            get { return _Columns.Find(c => c.FieldName == fieldName); }
        }

        internal void Clear() { _Columns.Clear(); }
        internal void Add(GridColumn column) { _Columns.Add(column); }
        public IEnumerator<GridColumn> GetEnumerator() { return _Columns.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
