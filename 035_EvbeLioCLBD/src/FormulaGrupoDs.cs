/*
 * Defines a typed DataSet holding one table of formula groups, where each row is a code, a name
 * and a note, all strings. It follows the same path as FormulaDs: the constructor creates and
 * registers the table, and NewFormulaGrupo_TCLRow produces a detached typed row through
 * NewRowFromBuilder. AddFormulaGrupo_TCLRow then attaches that row, and row properties read
 * through columns cached on the table. Both this table and Formula_TCL carry a CodFormulaGrupo
 * column, but they live in separate DataSets and no DataRelation joins them.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado FormulaGrupoDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class FormulaGrupoDs : DataSet
    {
        /// <summary>
        /// Built in the constructor and added to Tables, so the property and the Tables collection
        /// share one instance.
        /// </summary>
        private FormulaGrupo_TCLDataTable tablaFormulaGrupo_TCL;

        public FormulaGrupoDs()
        {
            this.DataSetName = "FormulaGrupoDs";
            this.tablaFormulaGrupo_TCL = new FormulaGrupo_TCLDataTable();
            this.Tables.Add(this.tablaFormulaGrupo_TCL);
        }

        public FormulaGrupo_TCLDataTable FormulaGrupo_TCL
        {
            get { return this.tablaFormulaGrupo_TCL; }
        }

        [Serializable]
        public partial class FormulaGrupo_TCLDataTable : TypedTableBase<FormulaGrupo_TCLRow>
        {
            private DataColumn columnaCodFormulaGrupo;
            private DataColumn columnaFormulaGrupo;
            private DataColumn columnaObs;

            public FormulaGrupo_TCLDataTable()
            {
                // No key or constraint is declared, so two rows may share a CodFormulaGrupo, and
                // new rows start with DBNull in all three columns.
                this.TableName = "FormulaGrupo_TCL";
                this.columnaCodFormulaGrupo = new DataColumn("CodFormulaGrupo", typeof(string));
                this.Columns.Add(this.columnaCodFormulaGrupo);
                this.columnaFormulaGrupo = new DataColumn("FormulaGrupo", typeof(string));
                this.Columns.Add(this.columnaFormulaGrupo);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
            }

            /// <summary>
            /// Deserialization path; it only forwards to the base DataTable constructor.
            /// </summary>
            protected FormulaGrupo_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodFormulaGrupoColumn
            {
                get { return this.columnaCodFormulaGrupo; }
            }

            public DataColumn FormulaGrupoColumn
            {
                get { return this.columnaFormulaGrupo; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            /// <summary>
            /// Counts rows still pending deletion until AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public FormulaGrupo_TCLRow this[int index]
            {
                get { return (FormulaGrupo_TCLRow)this.Rows[index]; }
            }

            public FormulaGrupo_TCLRow NewFormulaGrupo_TCLRow()
            {
                // The cast holds because NewRowFromBuilder below returns FormulaGrupo_TCLRow; the
                // row is not yet in Rows.
                return (FormulaGrupo_TCLRow)this.NewRow();
            }

            public void AddFormulaGrupo_TCLRow(FormulaGrupo_TCLRow row)
            {
                // Throws if the row is already attached to a table.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Used by Clone and Copy to obtain an empty instance of this typed table, whose
                // constructor rebuilds the three columns.
                return new FormulaGrupo_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FormulaGrupo_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FormulaGrupo_TCLRow);
            }
        }

        public partial class FormulaGrupo_TCLRow : DataRow
        {
            private FormulaGrupo_TCLDataTable tabla;

            internal FormulaGrupo_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Cached so the properties can use the table's column objects directly.
                this.tabla = (FormulaGrupo_TCLDataTable)this.Table;
            }

            public string CodFormulaGrupo
            {
                // Getters cast the raw cell, so a DBNull value throws InvalidCastException; test
                // the matching Is...Null method first.
                get { return (string)this[this.tabla.CodFormulaGrupoColumn]; }
                set { this[this.tabla.CodFormulaGrupoColumn] = value; }
            }

            public string FormulaGrupo
            {
                get { return (string)this[this.tabla.FormulaGrupoColumn]; }
                set { this[this.tabla.FormulaGrupoColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public bool IsCodFormulaGrupoNull()
            {
                return this.IsNull(this.tabla.CodFormulaGrupoColumn);
            }

            public void SetCodFormulaGrupoNull()
            {
                this[this.tabla.CodFormulaGrupoColumn] = DBNull.Value;
            }

            public bool IsFormulaGrupoNull()
            {
                return this.IsNull(this.tabla.FormulaGrupoColumn);
            }

            public void SetFormulaGrupoNull()
            {
                this[this.tabla.FormulaGrupoColumn] = DBNull.Value;
            }

            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

            public void SetObsNull()
            {
                // Stores DBNull.Value, after which IsObsNull returns true and the Obs getter
                // throws.
                this[this.tabla.ObsColumn] = DBNull.Value;
            }
        }
    }
}
