// Stand-in for the BrightIdeasSoftware ObjectListView library (ObjectListView.dll): a plain WinForms
// ListView that builds its rows from model objects through OLVColumn aspects, with only the members
// the wizard calls (src/Wizard.Constructor.cs, Wizard.EditionAndFilters.cs, Wizard.ExchangeTargets.cs,
// Wizard.SourcePage.cs, Wizard.Tabs.cs, Wizard.TargetPicker.cs, Wizard.TreeWorker.cs) and the designer sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>Returns the image index (an int) to show for a row object.</summary>
    public delegate object ImageGetterDelegate(object rowObject);

    /// <summary>A column whose cell text is the AspectName property of the row object.</summary>
    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }

        public ImageGetterDelegate ImageGetter { get; set; }

        /// <summary>The value of the property named AspectName on the row object, read by reflection.</summary>
        public object GetValue(object rowObject)
        {
            if (rowObject == null || string.IsNullOrEmpty(AspectName))
                return rowObject;
            var property = rowObject.GetType().GetProperty(AspectName);
            if (property != null)
                return property.GetValue(rowObject, null);
            var field = rowObject.GetType().GetField(AspectName);
            return field != null ? field.GetValue(rowObject) : null;
        }

        public string GetStringValue(object rowObject)
        {
            object value = GetValue(rowObject);
            return value == null ? string.Empty : value.ToString();
        }
    }

    /// <summary>A list row that remembers the model object it shows.</summary>
    public class OLVListItem : ListViewItem
    {
        public OLVListItem(object rowObject)
        {
            RowObject = rowObject;
        }

        public object RowObject { get; private set; }
    }

    /// <summary>Header look of an ObjectListView; the wizard only creates it.</summary>
    public class HeaderFormatStyle : Component
    {
    }

    /// <summary>Which cell of an ObjectListView a mouse click landed on.</summary>
    public class CellClickEventArgs : EventArgs
    {
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public OLVListItem Item { get; set; }
        public object Model { get; set; }
    }

    /// <summary>A ListView whose rows are model objects, one OLVListItem each.</summary>
    public class ObjectListView : ListView
    {
        public event EventHandler<CellClickEventArgs> CellClick;

        /// <summary>Replaces the rows with one OLVListItem per object, text and image from the columns.</summary>
        public void SetObjects(IEnumerable objects)
        {
            BeginUpdate();
            try
            {
                Items.Clear();
                if (objects != null)
                {
                    foreach (object model in objects)
                        Items.Add(MakeItem(model));
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        OLVListItem MakeItem(object model)
        {
            var item = new OLVListItem(model);
            if (Columns.Count == 0)
            {
                item.Text = model == null ? string.Empty : model.ToString();
                return item;
            }
            var first = GetColumn(0);
            item.Text = first.GetStringValue(model);
            for (int i = 1; i < Columns.Count; i++)
                item.SubItems.Add(GetColumn(i).GetStringValue(model));
            if (first.ImageGetter != null)
            {
                object image = first.ImageGetter(model);
                if (image is int)
                    item.ImageIndex = (int)image;
            }
            return item;
        }

        /// <summary>Orders the rows by the text of the primary (first) column, ascending.</summary>
        public new void Sort()
        {
            var rows = Items.Cast<ListViewItem>().ToList();
            var sorted = rows.OrderBy(r => r.Text, StringComparer.CurrentCultureIgnoreCase).ToList();
            BeginUpdate();
            try
            {
                Items.Clear();
                Items.AddRange(sorted.ToArray());
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>Puts the rows into one ListViewGroup per distinct value of the column, in the given order.</summary>
        public void BuildGroups(OLVColumn column, SortOrder order)
        {
            var rows = Items.Cast<OLVListItem>().ToList();
            var keys = rows.Select(r => column.GetStringValue(r.RowObject)).Distinct().ToList();
            if (order == SortOrder.Ascending)
                keys.Sort(StringComparer.CurrentCultureIgnoreCase);
            else if (order == SortOrder.Descending)
                keys = keys.OrderByDescending(k => k, StringComparer.CurrentCultureIgnoreCase).ToList();
            BeginUpdate();
            try
            {
                Groups.Clear();
                var groups = new Dictionary<string, ListViewGroup>();
                foreach (string key in keys)
                {
                    var group = new ListViewGroup(key, key);
                    groups[key] = group;
                    Groups.Add(group);
                }
                foreach (var row in rows)
                    row.Group = groups[column.GetStringValue(row.RowObject)];
                ShowGroups = true;
            }
            finally
            {
                EndUpdate();
            }
        }

        public OLVColumn GetColumn(int index)
        {
            return (OLVColumn)Columns[index];
        }

        public OLVListItem GetItem(int index)
        {
            return (OLVListItem)Items[index];
        }

        /// <summary>The first selected row, or -1; setting it selects, focuses and shows that one row at once.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get
            {
                int index = -1;
                foreach (int i in SelectedIndices)
                {
                    if (index == -1 || i < index)
                        index = i;
                }
                return index;
            }
            set
            {
                ListViewItem target = value == -1 ? null : Items[value];
                foreach (ListViewItem item in SelectedItems.Cast<ListViewItem>().ToList())
                {
                    if (item != target)
                        item.Selected = false;
                }
                if (target != null)
                {
                    target.Selected = true;
                    target.Focused = true;
                    if (IsHandleCreated)
                        target.EnsureVisible();
                }
            }
        }

        bool creatingHandle;

        protected override void CreateHandle()
        {
            creatingHandle = true;
            try
            {
                base.CreateHandle();
            }
            finally
            {
                creatingHandle = false;
            }
        }

        /// <summary>Mono's ListView raises SelectedIndexChanged when its handle is created, with no selection change: that one is dropped.</summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (!creatingHandle)
                base.OnSelectedIndexChanged(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            var handler = CellClick;
            if (handler == null)
                return;
            var hit = HitTest(e.Location);
            var item = hit.Item as OLVListItem;
            var args = new CellClickEventArgs
            {
                RowIndex = item == null ? -1 : item.Index,
                ColumnIndex = item == null || hit.SubItem == null ? -1 : item.SubItems.IndexOf(hit.SubItem),
                Item = item,
                Model = item == null ? null : item.RowObject
            };
            handler(this, args);
        }
    }
}
