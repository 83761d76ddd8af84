/*
 * Defines a DataSet with one table, ReglaValidacion_TCL, holding four string columns:
 * CodReglaValidacion, ReglaValidacion, Formula and MensajeError. The table keeps one field per
 * column and exposes it. Each ReglaValidacion_TCLRow reads and writes its cells through those
 * column objects, using the table it caches when built. Callers create a row with
 * NewReglaValidacion_TCLRow, set its properties, then attach it with AddReglaValidacion_TCLRow.
 * Reading a property whose cell holds DBNull throws, so the Is...Null methods guard reads.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado ReglaValidacionDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ReglaValidacionDs : DataSet
    {
        private ReglaValidacion_TCLDataTable tablaReglaValidacion_TCL;

        public ReglaValidacionDs()
        {
            this.DataSetName = "ReglaValidacionDs";
            // Creating and adding the table here means every new ReglaValidacionDs already holds
            // it, reachable through the property or Tables["ReglaValidacion_TCL"].
            this.tablaReglaValidacion_TCL = new ReglaValidacion_TCLDataTable();
            this.Tables.Add(this.tablaReglaValidacion_TCL);
        }

        public ReglaValidacion_TCLDataTable ReglaValidacion_TCL
        {
            get { return this.tablaReglaValidacion_TCL; }
        }

        [Serializable]
        public partial class ReglaValidacion_TCLDataTable : TypedTableBase<ReglaValidacion_TCLRow>
        {
            private DataColumn columnaCodReglaValidacion;
            private DataColumn columnaReglaValidacion;
            private DataColumn columnaFormula;
            private DataColumn columnaMensajeError;

            public ReglaValidacion_TCLDataTable()
            {
                this.TableName = "ReglaValidacion_TCL";
                // Column order fixes ItemArray positions: 0 CodReglaValidacion, 1 ReglaValidacion,
                // 2 Formula, 3 MensajeError. No column has a default value or a key, so a new row
                // holds DBNull in all four, and two rows with the same code are both accepted.
                this.columnaCodReglaValidacion = new DataColumn("CodReglaValidacion", typeof(string));
                this.Columns.Add(this.columnaCodReglaValidacion);
                this.columnaReglaValidacion = new DataColumn("ReglaValidacion", typeof(string));
                this.Columns.Add(this.columnaReglaValidacion);
                this.columnaFormula = new DataColumn("Formula", typeof(string));
                this.Columns.Add(this.columnaFormula);
                this.columnaMensajeError = new DataColumn("MensajeError", typeof(string));
                this.Columns.Add(this.columnaMensajeError);
            }

            protected ReglaValidacion_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Rows look up cells by these DataColumn objects rather than by column name.
            /// </summary>
            public DataColumn CodReglaValidacionColumn
            {
                get { return this.columnaCodReglaValidacion; }
            }

            public DataColumn ReglaValidacionColumn
            {
                get { return this.columnaReglaValidacion; }
            }

            public DataColumn FormulaColumn
            {
                get { return this.columnaFormula; }
            }

            public DataColumn MensajeErrorColumn
            {
                get { return this.columnaMensajeError; }
            }

            /// <summary>
            /// Rows.Count still counts rows marked Deleted until AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// An index outside 0 to Count - 1 makes DataRowCollection throw
            /// IndexOutOfRangeException.
            /// </summary>
            public ReglaValidacion_TCLRow this[int index]
            {
                get { return (ReglaValidacion_TCLRow)this.Rows[index]; }
            }

            public ReglaValidacion_TCLRow NewReglaValidacion_TCLRow()
            {
                // NewRow goes through NewRowFromBuilder below, so the cast holds; the row is
                // detached and not counted until added.
                return (ReglaValidacion_TCLRow)this.NewRow();
            }

            public void AddReglaValidacion_TCLRow(ReglaValidacion_TCLRow row)
            {
                // Rows.Add throws ArgumentException if the row already belongs to this table or to
                // another one, so each new row can be added once.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy build their table through CreateInstance, so copies keep this
                // typed class.
                return new ReglaValidacion_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ReglaValidacion_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ReglaValidacion_TCLRow);
            }
        }

        public partial class ReglaValidacion_TCLRow : DataRow
        {
            private ReglaValidacion_TCLDataTable tabla;

            internal ReglaValidacion_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning typed table so the properties below reach the column objects
                // without a lookup.
                this.tabla = (ReglaValidacion_TCLDataTable)this.Table;
            }

            public string CodReglaValidacion
            {
                // Casting DBNull to string throws InvalidCastException, so on a new row this
                // getter fails until a value is set; call IsCodReglaValidacionNull first when the
                // cell may be empty. The other three properties behave the same way.
                get { return (string)this[this.tabla.CodReglaValidacionColumn]; }
                set { this[this.tabla.CodReglaValidacionColumn] = value; }
            }

            public string ReglaValidacion
            {
                get { return (string)this[this.tabla.ReglaValidacionColumn]; }
                set { this[this.tabla.ReglaValidacionColumn] = value; }
            }

            public string Formula
            {
                get { return (string)this[this.tabla.FormulaColumn]; }
                set { this[this.tabla.FormulaColumn] = value; }
            }

            public string MensajeError
            {
                get { return (string)this[this.tabla.MensajeErrorColumn]; }
                set { this[this.tabla.MensajeErrorColumn] = value; }
            }

            public bool IsCodReglaValidacionNull()
            {
                return this.IsNull(this.tabla.CodReglaValidacionColumn);
            }

            public void SetCodReglaValidacionNull()
            {
                // Stores DBNull.Value, the value IsNull checks for, so IsCodReglaValidacionNull
                // then returns true.
                this[this.tabla.CodReglaValidacionColumn] = DBNull.Value;
            }

            public bool IsReglaValidacionNull()
            {
                return this.IsNull(this.tabla.ReglaValidacionColumn);
            }

            public void SetReglaValidacionNull()
            {
                this[this.tabla.ReglaValidacionColumn] = DBNull.Value;
            }

            public bool IsFormulaNull()
            {
                return this.IsNull(this.tabla.FormulaColumn);
            }

            public void SetFormulaNull()
            {
                this[this.tabla.FormulaColumn] = DBNull.Value;
            }

            public bool IsMensajeErrorNull()
            {
                return this.IsNull(this.tabla.MensajeErrorColumn);
            }

            public void SetMensajeErrorNull()
            {
                this[this.tabla.MensajeErrorColumn] = DBNull.Value;
            }
        }
    }
}
