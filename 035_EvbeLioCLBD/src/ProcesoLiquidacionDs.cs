/*
 * Describes a typed in-memory table, ProcesoLiquidacion_TCL, whose rows carry four strings,
 * Nomina, Estado, Publicar and Mensaje, and one DateTime, FechaPagoEmbargosDJ. The DataSet creates
 * and registers the table in its constructor. The table keeps a DataColumn per field, exposes a
 * count and an indexer, and through its overrides makes NewRow, Clone and Copy produce typed rows
 * and tables. Each row reads and writes its cells through the columns of its owning table, with
 * Is...Null and Set...Null for empty cells.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado ProcesoLiquidacionDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ProcesoLiquidacionDs : DataSet
    {
        private ProcesoLiquidacion_TCLDataTable tablaProcesoLiquidacion_TCL;

        public ProcesoLiquidacionDs()
        {
            this.DataSetName = "ProcesoLiquidacionDs";
            this.tablaProcesoLiquidacion_TCL = new ProcesoLiquidacion_TCLDataTable();
            // The field and the Tables entry are the same table, so edits through the
            // ProcesoLiquidacion_TCL property show in Tables["ProcesoLiquidacion_TCL"].
            this.Tables.Add(this.tablaProcesoLiquidacion_TCL);
        }

        public ProcesoLiquidacion_TCLDataTable ProcesoLiquidacion_TCL
        {
            get { return this.tablaProcesoLiquidacion_TCL; }
        }

        [Serializable]
        public partial class ProcesoLiquidacion_TCLDataTable : TypedTableBase<ProcesoLiquidacion_TCLRow>
        {
            /// <summary>
            /// One handle is kept per column so that row accessors index by DataColumn rather than
            /// by name.
            /// </summary>
            private DataColumn columnaNomina;
            private DataColumn columnaEstado;
            private DataColumn columnaPublicar;
            private DataColumn columnaMensaje;
            private DataColumn columnaFechaPagoEmbargosDJ;

            public ProcesoLiquidacion_TCLDataTable()
            {
                this.TableName = "ProcesoLiquidacion_TCL";
                this.columnaNomina = new DataColumn("Nomina", typeof(string));
                this.Columns.Add(this.columnaNomina);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                this.columnaPublicar = new DataColumn("Publicar", typeof(string));
                this.Columns.Add(this.columnaPublicar);
                this.columnaMensaje = new DataColumn("Mensaje", typeof(string));
                this.Columns.Add(this.columnaMensaje);
                // FechaPagoEmbargosDJ is the only non-string column, so its getter is the only one
                // that unboxes a value type.
                this.columnaFechaPagoEmbargosDJ = new DataColumn("FechaPagoEmbargosDJ", typeof(DateTime));
                this.Columns.Add(this.columnaFechaPagoEmbargosDJ);
            }

            /// <summary>
            /// Rebuilds the table through the DataTable base only; the five column fields are set
            /// by the parameterless constructor.
            /// </summary>
            protected ProcesoLiquidacion_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn NominaColumn
            {
                get { return this.columnaNomina; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn PublicarColumn
            {
                get { return this.columnaPublicar; }
            }

            public DataColumn MensajeColumn
            {
                get { return this.columnaMensaje; }
            }

            public DataColumn FechaPagoEmbargosDJColumn
            {
                get { return this.columnaFechaPagoEmbargosDJ; }
            }

            public int Count
            {
                // Reads Rows.Count, so the total includes rows marked deleted until their changes
                // are accepted.
                get { return this.Rows.Count; }
            }

            public ProcesoLiquidacion_TCLRow this[int index]
            {
                // Valid indexes run from 0 to Count - 1; the cast relies on NewRowFromBuilder
                // producing every row.
                get { return (ProcesoLiquidacion_TCLRow)this.Rows[index]; }
            }

            public ProcesoLiquidacion_TCLRow NewProcesoLiquidacion_TCLRow()
            {
                // Returns a detached row: fill it, then attach it with
                // AddProcesoLiquidacion_TCLRow.
                return (ProcesoLiquidacion_TCLRow)this.NewRow();
            }

            public void AddProcesoLiquidacion_TCLRow(ProcesoLiquidacion_TCLRow row)
            {
                // Rows.Add throws ArgumentException for a row that already belongs to this or
                // another table.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new ProcesoLiquidacion_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // This is the single place where typed rows are built, which keeps the casts in
                // the indexer and in NewProcesoLiquidacion_TCLRow valid.
                return new ProcesoLiquidacion_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                // Reports the row type to DataTable, matching what NewRowFromBuilder builds.
                return typeof(ProcesoLiquidacion_TCLRow);
            }
        }

        public partial class ProcesoLiquidacion_TCLRow : DataRow
        {
            private ProcesoLiquidacion_TCLDataTable tabla;

            internal ProcesoLiquidacion_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Captured once, so every property uses the owning table's columns.
                this.tabla = (ProcesoLiquidacion_TCLDataTable)this.Table;
            }

            public string Nomina
            {
                // An empty cell holds DBNull.Value and the string cast throws
                // InvalidCastException, so Nomina, Estado, Publicar and Mensaje each need their
                // Is...Null check before reading.
                get { return (string)this[this.tabla.NominaColumn]; }
                set { this[this.tabla.NominaColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public string Publicar
            {
                get { return (string)this[this.tabla.PublicarColumn]; }
                set { this[this.tabla.PublicarColumn] = value; }
            }

            public string Mensaje
            {
                get { return (string)this[this.tabla.MensajeColumn]; }
                set { this[this.tabla.MensajeColumn] = value; }
            }

            public DateTime FechaPagoEmbargosDJ
            {
                // Unboxing DBNull.Value to DateTime throws InvalidCastException, so test
                // IsFechaPagoEmbargosDJNull first.
                get { return (DateTime)this[this.tabla.FechaPagoEmbargosDJColumn]; }
                set { this[this.tabla.FechaPagoEmbargosDJColumn] = value; }
            }

            public bool IsNominaNull()
            {
                return this.IsNull(this.tabla.NominaColumn);
            }

            public void SetNominaNull()
            {
                this[this.tabla.NominaColumn] = DBNull.Value;
            }

            public bool IsEstadoNull()
            {
                return this.IsNull(this.tabla.EstadoColumn);
            }

            public void SetEstadoNull()
            {
                this[this.tabla.EstadoColumn] = DBNull.Value;
            }

            public bool IsPublicarNull()
            {
                return this.IsNull(this.tabla.PublicarColumn);
            }

            public void SetPublicarNull()
            {
                this[this.tabla.PublicarColumn] = DBNull.Value;
            }

            public bool IsMensajeNull()
            {
                return this.IsNull(this.tabla.MensajeColumn);
            }

            public void SetMensajeNull()
            {
                this[this.tabla.MensajeColumn] = DBNull.Value;
            }

            public bool IsFechaPagoEmbargosDJNull()
            {
                return this.IsNull(this.tabla.FechaPagoEmbargosDJColumn);
            }

            public void SetFechaPagoEmbargosDJNull()
            {
                // The DateTime setter cannot empty the cell, so clearing the date goes through
                // this method.
                this[this.tabla.FechaPagoEmbargosDJColumn] = DBNull.Value;
            }
        }
    }
}
