/*
 * Defines a typed DataSet with one table, Formulario_TH, whose six string columns are read and
 * written through typed row properties. The DataSet constructor builds the table, and the table
 * builds its own columns, so a new FormularioDs is ready for rows at once. Every row object is
 * made by the table's NewRowFromBuilder. That is why the casts to Formulario_THRow succeed and why
 * each row can keep its table to reach the column objects.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado FormularioDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class FormularioDs : DataSet
    {
        /// <summary>
        /// Holds the same instance that sits in Tables, so the typed Formulario_TH property returns
        /// it without a lookup by name.
        /// </summary>
        private Formulario_THDataTable tablaFormulario_TH;

        /// <summary>
        /// Adding the table here places it at index 0 of Tables under the name Formulario_TH. A
        /// second table with that name would make Tables.Add throw DuplicateNameException.
        /// </summary>
        public FormularioDs()
        {
            this.DataSetName = "FormularioDs";
            this.tablaFormulario_TH = new Formulario_THDataTable();
            this.Tables.Add(this.tablaFormulario_TH);
        }

        public Formulario_THDataTable Formulario_TH
        {
            get { return this.tablaFormulario_TH; }
        }

        [Serializable]
        public partial class Formulario_THDataTable : TypedTableBase<Formulario_THRow>
        {
            /// <summary>
            /// There is one field per column. The row properties index by these DataColumn objects
            /// rather than by column name.
            /// </summary>
            private DataColumn columnaCodFormulario;
            private DataColumn columnaFormularioTipo;
            private DataColumn columnaParam;
            private DataColumn columnaEstado;
            private DataColumn columnaFormula;
            private DataColumn columnaFormula2;

            /// <summary>
            /// The order of the Add calls sets the ordinals: CodFormulario is column 0 and Formula2
            /// is column 5, which matters to code that reads by position. Every column is a string
            /// that allows DBNull, and a new row starts with DBNull in each one.
            /// </summary>
            public Formulario_THDataTable()
            {
                this.TableName = "Formulario_TH";
                this.columnaCodFormulario = new DataColumn("CodFormulario", typeof(string));
                this.Columns.Add(this.columnaCodFormulario);
                this.columnaFormularioTipo = new DataColumn("FormularioTipo", typeof(string));
                this.Columns.Add(this.columnaFormularioTipo);
                this.columnaParam = new DataColumn("Param", typeof(string));
                this.Columns.Add(this.columnaParam);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                this.columnaFormula = new DataColumn("Formula", typeof(string));
                this.Columns.Add(this.columnaFormula);
                this.columnaFormula2 = new DataColumn("Formula2", typeof(string));
                this.Columns.Add(this.columnaFormula2);
            }

            /// <summary>
            /// Used only by binary deserialization. It passes the serialized state to the DataTable
            /// base constructor.
            /// </summary>
            protected Formulario_THDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodFormularioColumn
            {
                get { return this.columnaCodFormulario; }
            }

            public DataColumn FormularioTipoColumn
            {
                get { return this.columnaFormularioTipo; }
            }

            public DataColumn ParamColumn
            {
                get { return this.columnaParam; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn FormulaColumn
            {
                get { return this.columnaFormula; }
            }

            public DataColumn Formula2Column
            {
                get { return this.columnaFormula2; }
            }

            /// <summary>
            /// Counts every row in Rows, including rows marked Deleted, which stay there until
            /// AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Throws IndexOutOfRangeException when index is negative or not less than Count.
            /// </summary>
            public Formulario_THRow this[int index]
            {
                get { return (Formulario_THRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row with every column set to DBNull. Count does not change until
            /// the row is passed to AddFormulario_THRow.
            /// </summary>
            public Formulario_THRow NewFormulario_THRow()
            {
                return (Formulario_THRow)this.NewRow();
            }

            /// <summary>
            /// On success the row's RowState becomes Added. A row that already belongs to a table
            /// makes Rows.Add throw ArgumentException.
            /// </summary>
            public void AddFormulario_THRow(Formulario_THRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Lets DataTable get a Formulario_THDataTable rather than a plain DataTable when it
            /// needs a new table of this kind, as when it clones one.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Formulario_THDataTable();
            }

            /// <summary>
            /// DataTable builds every row through this hook, so all rows of this table are
            /// Formulario_THRow and the casts in the indexer and in NewFormulario_THRow hold.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Formulario_THRow(builder);
            }

            /// <summary>
            /// Reports the typed row class to DataTable.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(Formulario_THRow);
            }
        }

        public partial class Formulario_THRow : DataRow
        {
            /// <summary>
            /// Set once in the constructor, so each property reaches its column without casting
            /// Table again.
            /// </summary>
            private Formulario_THDataTable tabla;

            internal Formulario_THRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (Formulario_THDataTable)this.Table;
            }

            /// <summary>
            /// This getter has no null check, so it throws InvalidCastException while the value is
            /// DBNull, as it is on a new row. The same holds for FormularioTipo, Param and Estado.
            /// </summary>
            public string CodFormulario
            {
                get { return (string)this[this.tabla.CodFormularioColumn]; }
                set { this[this.tabla.CodFormularioColumn] = value; }
            }

            public string FormularioTipo
            {
                get { return (string)this[this.tabla.FormularioTipoColumn]; }
                set { this[this.tabla.FormularioTipoColumn] = value; }
            }

            public string Param
            {
                get { return (string)this[this.tabla.ParamColumn]; }
                set { this[this.tabla.ParamColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public string Formula
            {
                get { return (string)this[this.tabla.FormulaColumn]; }
                set { this[this.tabla.FormulaColumn] = value; }
            }

            /// <summary>
            /// Check this before reading Formula, because the getter's cast throws on DBNull.
            /// </summary>
            public bool IsFormulaNull()
            {
                return this.IsNull(this.tabla.FormulaColumn);
            }

            /// <summary>
            /// Convert.DBNull is DBNull.Value, which is the value IsFormulaNull tests for.
            /// </summary>
            public void SetFormulaNull()
            {
                this[this.tabla.FormulaColumn] = Convert.DBNull;
            }

            public string Formula2
            {
                get { return (string)this[this.tabla.Formula2Column]; }
                set { this[this.tabla.Formula2Column] = value; }
            }

            /// <summary>
            /// Formula2 follows the same pattern as Formula: test here before reading it.
            /// </summary>
            public bool IsFormula2Null()
            {
                return this.IsNull(this.tabla.Formula2Column);
            }

            public void SetFormula2Null()
            {
                this[this.tabla.Formula2Column] = Convert.DBNull;
            }
        }
    }
}
