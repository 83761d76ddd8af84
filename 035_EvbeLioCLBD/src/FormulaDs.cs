/*
 * Defines a typed DataSet holding a single table of formula rows, each keyed by concept and
 * formula-group codes and carrying a decimal priority and text fields. The DataSet constructor
 * builds the table, and the table's constructor adds its six columns. Rows are created through
 * NewFormula_TCLRow, which reaches NewRowFromBuilder, so each row is a Formula_TCLRow that caches
 * its owning table. A new row joins the table only once AddFormula_TCLRow is called. Row
 * properties read and write through the cached column objects, and reading a column that holds
 * DBNull throws, so callers test the matching Is...Null method first.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado FormulaDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class FormulaDs : DataSet
    {
        /// <summary>
        /// Created once in the constructor and also added to Tables, so the Formula_TCL property
        /// and Tables["Formula_TCL"] return the same instance.
        /// </summary>
        private Formula_TCLDataTable tablaFormula_TCL;

        public FormulaDs()
        {
            this.DataSetName = "FormulaDs";
            this.tablaFormula_TCL = new Formula_TCLDataTable();
            this.Tables.Add(this.tablaFormula_TCL);
        }

        public Formula_TCLDataTable Formula_TCL
        {
            get { return this.tablaFormula_TCL; }
        }

        [Serializable]
        public partial class Formula_TCLDataTable : TypedTableBase<Formula_TCLRow>
        {
            private DataColumn columnaCodConcepto;
            private DataColumn columnaCodFormulaGrupo;
            private DataColumn columnaPrioridad;
            private DataColumn columnaTipoRetact;
            private DataColumn columnaFormulaFuente;
            private DataColumn columnaObs;

            public Formula_TCLDataTable()
            {
                // Columns are added in this order, so their ordinals run from 0 for CodConcepto to
                // 5 for Obs. No primary key, unique constraint or default value is set here, so
                // duplicate codes are accepted and a fresh row holds DBNull in every column.
                this.TableName = "Formula_TCL";
                this.columnaCodConcepto = new DataColumn("CodConcepto", typeof(string));
                this.Columns.Add(this.columnaCodConcepto);
                this.columnaCodFormulaGrupo = new DataColumn("CodFormulaGrupo", typeof(string));
                this.Columns.Add(this.columnaCodFormulaGrupo);
                // Prioridad is the only non-string column and is stored as decimal.
                this.columnaPrioridad = new DataColumn("Prioridad", typeof(decimal));
                this.Columns.Add(this.columnaPrioridad);
                this.columnaTipoRetact = new DataColumn("TipoRetact", typeof(string));
                this.Columns.Add(this.columnaTipoRetact);
                this.columnaFormulaFuente = new DataColumn("FormulaFuente", typeof(string));
                this.Columns.Add(this.columnaFormulaFuente);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
            }

            /// <summary>
            /// Used when the table is deserialized; all work is handed to the base DataTable
            /// constructor.
            /// </summary>
            protected Formula_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodConceptoColumn
            {
                get { return this.columnaCodConcepto; }
            }

            public DataColumn CodFormulaGrupoColumn
            {
                get { return this.columnaCodFormulaGrupo; }
            }

            public DataColumn PrioridadColumn
            {
                get { return this.columnaPrioridad; }
            }

            public DataColumn TipoRetactColumn
            {
                get { return this.columnaTipoRetact; }
            }

            public DataColumn FormulaFuenteColumn
            {
                get { return this.columnaFormulaFuente; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            /// <summary>
            /// Same value as Rows.Count, so rows marked Deleted are still counted until
            /// AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public Formula_TCLRow this[int index]
            {
                // Throws IndexOutOfRangeException for an index outside 0 to Count-1.
                get { return (Formula_TCLRow)this.Rows[index]; }
            }

            public Formula_TCLRow NewFormula_TCLRow()
            {
                // NewRow routes through the NewRowFromBuilder override below, so this cast always
                // succeeds; the row stays detached until it is passed to AddFormula_TCLRow.
                return (Formula_TCLRow)this.NewRow();
            }

            public void AddFormula_TCLRow(Formula_TCLRow row)
            {
                // Rows.Add throws if the row already belongs to a table.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this to get an empty table of the same typed class; the new
                // instance builds its own columns in its constructor.
                return new Formula_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Runs for every row the table creates, which is what gives each row its typed
                // properties.
                return new Formula_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                // Tells the base DataTable which row class to use when it builds typed row arrays.
                return typeof(Formula_TCLRow);
            }
        }

        public partial class Formula_TCLRow : DataRow
        {
            private Formula_TCLDataTable tabla;

            internal Formula_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table so each property can reach its DataColumn object
                // directly instead of looking columns up by name.
                this.tabla = (Formula_TCLDataTable)this.Table;
            }

            public string CodConcepto
            {
                // String getters cast the raw cell, so they throw on DBNull rather than returning
                // null.
                get { return (string)this[this.tabla.CodConceptoColumn]; }
                set { this[this.tabla.CodConceptoColumn] = value; }
            }

            public string CodFormulaGrupo
            {
                get { return (string)this[this.tabla.CodFormulaGrupoColumn]; }
                set { this[this.tabla.CodFormulaGrupoColumn] = value; }
            }

            public decimal Prioridad
            {
                // Throws InvalidCastException when the cell holds DBNull, as it does for a new row
                // whose Prioridad was never set, so check IsPrioridadNull first.
                get { return (decimal)this[this.tabla.PrioridadColumn]; }
                set { this[this.tabla.PrioridadColumn] = value; }
            }

            public string TipoRetact
            {
                get { return (string)this[this.tabla.TipoRetactColumn]; }
                set { this[this.tabla.TipoRetactColumn] = value; }
            }

            public string FormulaFuente
            {
                get { return (string)this[this.tabla.FormulaFuenteColumn]; }
                set { this[this.tabla.FormulaFuenteColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public bool IsCodConceptoNull()
            {
                return this.IsNull(this.tabla.CodConceptoColumn);
            }

            public void SetCodConceptoNull()
            {
                // Each Set...Null method stores DBNull.Value, after which the matching Is...Null
                // returns true and the matching getter throws.
                this[this.tabla.CodConceptoColumn] = DBNull.Value;
            }

            public bool IsCodFormulaGrupoNull()
            {
                return this.IsNull(this.tabla.CodFormulaGrupoColumn);
            }

            public void SetCodFormulaGrupoNull()
            {
                this[this.tabla.CodFormulaGrupoColumn] = DBNull.Value;
            }

            public bool IsPrioridadNull()
            {
                return this.IsNull(this.tabla.PrioridadColumn);
            }

            public void SetPrioridadNull()
            {
                this[this.tabla.PrioridadColumn] = DBNull.Value;
            }

            public bool IsTipoRetactNull()
            {
                return this.IsNull(this.tabla.TipoRetactColumn);
            }

            public void SetTipoRetactNull()
            {
                this[this.tabla.TipoRetactColumn] = DBNull.Value;
            }

            public bool IsFormulaFuenteNull()
            {
                return this.IsNull(this.tabla.FormulaFuenteColumn);
            }

            public void SetFormulaFuenteNull()
            {
                this[this.tabla.FormulaFuenteColumn] = DBNull.Value;
            }

            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

            public void SetObsNull()
            {
                this[this.tabla.ObsColumn] = DBNull.Value;
            }
        }
    }
}
