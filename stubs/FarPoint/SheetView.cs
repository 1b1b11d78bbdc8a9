// Stand-in for the commercial FarPoint Spread grid's sheet (SheetView, Cells/Cell, Columns/Column,
// Rows); only the members the program calls. The sheet keeps its own data (columns with Tag, Label
// and Width; rows of cell values; the active row), so it can be read and changed from any thread
// without waiting for the UI thread. Columns are found by Tag; a DataTable set as DataSource is
// copied in by Tag = column name. After each change the FpSpread's DataGridView (virtual mode, its
// cells read back from here) is brought up to date on its UI thread: at once when called there,
// else by BeginInvoke, which does not wait.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public class SheetView
    {
        internal readonly object mLock = new object();
        internal readonly List<Column> mlsCols = new List<Column>();
        internal readonly List<object[]> mlsRows = new List<object[]>();
        private readonly FpSpread mSpread;
        private int miActiveRow = 0;
        private object mDataSource = null;
        private bool mbSyncing = false;

        internal SheetView(FpSpread spread)
        {
            mSpread = spread;
            // The grid shows the cell values kept here.
            Grid.CellValueNeeded += (s, e) =>
            {
                lock (mLock)
                {
                    if (e.RowIndex < mlsRows.Count && e.ColumnIndex < mlsRows[e.RowIndex].Length) e.Value = mlsRows[e.RowIndex][e.ColumnIndex];
                }
            };
            // The active row follows the user's click (full-row selection), not the grid's own moves.
            Grid.CurrentCellChanged += (s, e) =>
            {
                if (mbSyncing || Grid.CurrentCell == null) return;
                lock (mLock) { miActiveRow = Grid.CurrentCell.RowIndex; }
            };
            Cells = new Cells(this);
            Columns = new Columns(this);
            Rows = new Rows(this);
        }

        private DataGridView Grid { get { return mSpread.mdgvGrid; } }

        public Cells Cells { get; }
        public Columns Columns { get; }
        public Rows Rows { get; }

        public int ColumnCount
        {
            get { lock (mLock) { return mlsCols.Count; } }
            set
            {
                lock (mLock)
                {
                    while (mlsCols.Count < value) mlsCols.Add(new Column(this));
                    if (mlsCols.Count > value) mlsCols.RemoveRange(value, mlsCols.Count - value);
                    for (int i = 0; i < mlsRows.Count; i++)
                    {
                        object[] row = mlsRows[i];
                        Array.Resize(ref row, value);
                        mlsRows[i] = row;
                    }
                }
                Refresh();
            }
        }

        /// <summary>Setting it drops a bound DataSource (and its rows) first; 0 clears the sheet.</summary>
        public int RowCount
        {
            get { lock (mLock) { return mlsRows.Count; } }
            set
            {
                lock (mLock)
                {
                    if (mDataSource != null)
                    {
                        mDataSource = null;
                        mlsRows.Clear();
                    }
                    while (mlsRows.Count < value) mlsRows.Add(new object[mlsCols.Count]);
                    if (mlsRows.Count > value) mlsRows.RemoveRange(value, mlsRows.Count - value);
                }
                Refresh();
            }
        }

        public int ActiveRowIndex
        {
            get { lock (mLock) { return miActiveRow; } }
            set
            {
                lock (mLock) { miActiveRow = value; }
                Refresh();
            }
        }

        /// <summary>A DataTable: its rows are copied into the sheet's columns whose Tag is a column name.</summary>
        public object DataSource
        {
            get { lock (mLock) { return mDataSource; } }
            set
            {
                lock (mLock)
                {
                    mDataSource = value;
                    mlsRows.Clear();
                    DataTable dt = value as DataTable;
                    if (dt != null)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            object[] row = new object[mlsCols.Count];
                            for (int c = 0; c < mlsCols.Count; c++)
                            {
                                string tag = mlsCols[c].mTag == null ? "" : mlsCols[c].mTag.ToString();
                                if (dt.Columns.Contains(tag)) row[c] = dr[tag];
                            }
                            mlsRows.Add(row);
                        }
                    }
                }
                Refresh();
            }
        }

        public void SetRowHeight(int row, int height)
        {
            Refresh(() => { if (row < Grid.RowCount) Grid.Rows[row].Height = height; });
        }

        internal void Refresh(Action after = null)
        {
            Action fn = () =>
            {
                if (Grid.IsDisposed) return;
                Sync();
                if (after != null) after();
            };
            if (Grid.IsHandleCreated && Grid.InvokeRequired) Grid.BeginInvoke(fn);
            else fn();
        }

        // Brings the grid's columns, row count and current row up to the sheet's data (UI thread).
        private void Sync()
        {
            lock (mLock)
            {
                mbSyncing = true;
                try
                {
                    while (Grid.Columns.Count < mlsCols.Count)
                    {
                        Grid.Columns.Add(new DataGridViewTextBoxColumn { SortMode = DataGridViewColumnSortMode.NotSortable });
                    }
                    while (Grid.Columns.Count > mlsCols.Count) Grid.Columns.RemoveAt(Grid.Columns.Count - 1);
                    for (int c = 0; c < mlsCols.Count; c++)
                    {
                        Grid.Columns[c].HeaderText = mlsCols[c].msLabel;
                        Grid.Columns[c].Width = (int)mlsCols[c].mfWidth;
                    }
                    int n = mlsCols.Count == 0 ? 0 : mlsRows.Count;
                    if (Grid.RowCount != n) Grid.RowCount = n;
                    if (miActiveRow >= 0 && miActiveRow < n && (Grid.CurrentCell == null || Grid.CurrentCell.RowIndex != miActiveRow))
                    {
                        Grid.CurrentCell = Grid.Rows[miActiveRow].Cells[0];
                    }
                    Grid.Invalidate();
                }
                finally
                {
                    mbSyncing = false;
                }
            }
        }
    }

    public class Cells
    {
        private readonly SheetView mSheet;
        internal Cells(SheetView sheet) { mSheet = sheet; }

        public Cell this[int row, int column] { get { return new Cell(mSheet, row, column); } }
    }

    public class Cell
    {
        private readonly SheetView mSheet;
        private readonly int miRow;
        private readonly int miCol;

        internal Cell(SheetView sheet, int row, int column)
        {
            mSheet = sheet;
            miRow = row;
            miCol = column;
        }

        /// <summary>What was set or bound; null for an empty cell.</summary>
        public object Value
        {
            get { lock (mSheet.mLock) { return mSheet.mlsRows[miRow][miCol]; } }
            set
            {
                lock (mSheet.mLock) { mSheet.mlsRows[miRow][miCol] = value; }
                mSheet.Refresh();
            }
        }
    }

    public class Columns
    {
        private readonly SheetView mSheet;
        internal Columns(SheetView sheet) { mSheet = sheet; }

        /// <summary>The column whose Tag is this text; null when none has it.</summary>
        public Column this[string tag]
        {
            get
            {
                lock (mSheet.mLock)
                {
                    foreach (Column col in mSheet.mlsCols)
                    {
                        if (col.mTag != null && col.mTag.ToString() == tag) return col;
                    }
                    return null;
                }
            }
        }

        public Column Get(int index)
        {
            lock (mSheet.mLock) { return mSheet.mlsCols[index]; }
        }
    }

    public class Column
    {
        private readonly SheetView mSheet;
        internal object mTag = null;
        internal string msLabel = "";
        internal float mfWidth = 60F;

        internal Column(SheetView sheet) { mSheet = sheet; }

        /// <summary>The column's place in the sheet; -1 once it is removed.</summary>
        public int Index { get { lock (mSheet.mLock) { return mSheet.mlsCols.IndexOf(this); } } }

        public object Tag
        {
            get { lock (mSheet.mLock) { return mTag; } }
            set { lock (mSheet.mLock) { mTag = value; } }
        }

        /// <summary>The header text.</summary>
        public string Label
        {
            get { lock (mSheet.mLock) { return msLabel; } }
            set
            {
                lock (mSheet.mLock) { msLabel = value; }
                mSheet.Refresh();
            }
        }

        public float Width
        {
            get { lock (mSheet.mLock) { return mfWidth; } }
            set
            {
                lock (mSheet.mLock) { mfWidth = value; }
                mSheet.Refresh();
            }
        }
    }

    public class Rows
    {
        private readonly SheetView mSheet;
        internal Rows(SheetView sheet) { mSheet = sheet; }

        /// <summary>Same as SheetView.RowCount; Count += 1 adds an empty row.</summary>
        public int Count
        {
            get { return mSheet.RowCount; }
            set { mSheet.RowCount = value; }
        }
    }
}
