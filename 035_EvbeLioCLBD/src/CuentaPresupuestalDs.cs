/*
 * Holds one typed table in memory, CUENTAPRESUPUESTAL_TCL, with seven columns: two decimal codes
 * and five text fields. The DataSet builds and registers the table once. The table fixes the
 * column order and builds rows of its own row class. Each row reads and writes its cells through
 * the column objects that the table caches. Every cell of a new row is DBNull, so the Is...Null
 * checks must guard the typed reads.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado CuentaPresupuestalDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class CuentaPresupuestalDs : DataSet
    {
        /// <summary>
        /// Single table instance, created and registered by the constructor; the property returns
        /// this same object.
        /// </summary>
        private CUENTAPRESUPUESTAL_TCLDataTable tablaCUENTAPRESUPUESTAL_TCL;

        public CuentaPresupuestalDs()
        {
            this.DataSetName = "CuentaPresupuestalDs";
            this.tablaCUENTAPRESUPUESTAL_TCL = new CUENTAPRESUPUESTAL_TCLDataTable();
            this.Tables.Add(this.tablaCUENTAPRESUPUESTAL_TCL);
        }

        public CUENTAPRESUPUESTAL_TCLDataTable CUENTAPRESUPUESTAL_TCL
        {
            get { return this.tablaCUENTAPRESUPUESTAL_TCL; }
        }

        [Serializable]
        public partial class CUENTAPRESUPUESTAL_TCLDataTable : TypedTableBase<CUENTAPRESUPUESTAL_TCLRow>
        {
            private DataColumn columnaCodCuentaPresupuestal;
            private DataColumn columnaCuentaPresupuestal;
            private DataColumn columnaCodPadre;
            private DataColumn columnaNivel;
            private DataColumn columnaCodArbolFormato;
            private DataColumn columnaEsGrupo;
            private DataColumn columnaActivo;

            /// <summary>
            /// Columns are added in this order, which fixes their ordinals at 0 to 6. None of them
            /// has a default value or a NOT NULL rule, so a new row holds DBNull in all seven
            /// cells.
            /// </summary>
            public CUENTAPRESUPUESTAL_TCLDataTable()
            {
                this.TableName = "CUENTAPRESUPUESTAL_TCL";
                // No primary key or unique constraint is declared, so two rows can carry the same
                // CodCuentaPresupuestal, and Rows.Find throws MissingPrimaryKeyException.
                this.columnaCodCuentaPresupuestal = new DataColumn("CodCuentaPresupuestal", typeof(decimal));
                this.Columns.Add(this.columnaCodCuentaPresupuestal);
                this.columnaCuentaPresupuestal = new DataColumn("CuentaPresupuestal", typeof(string));
                this.Columns.Add(this.columnaCuentaPresupuestal);
                // CodPadre is a string while CodCuentaPresupuestal is a decimal, so comparing the
                // two needs a conversion: 15m.Equals("15") is false.
                this.columnaCodPadre = new DataColumn("CodPadre", typeof(string));
                this.Columns.Add(this.columnaCodPadre);
                this.columnaNivel = new DataColumn("Nivel", typeof(string));
                this.Columns.Add(this.columnaNivel);
                this.columnaCodArbolFormato = new DataColumn("CodArbolFormato", typeof(decimal));
                this.Columns.Add(this.columnaCodArbolFormato);
                this.columnaEsGrupo = new DataColumn("EsGrupo", typeof(string));
                this.Columns.Add(this.columnaEsGrupo);
                this.columnaActivo = new DataColumn("Activo", typeof(string));
                this.Columns.Add(this.columnaActivo);
            }

            /// <summary>
            /// The runtime calls this to rebuild the table during deserialization, and it passes
            /// everything on to the base.
            /// </summary>
            protected CUENTAPRESUPUESTAL_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodCuentaPresupuestalColumn
            {
                get { return this.columnaCodCuentaPresupuestal; }
            }

            public DataColumn CuentaPresupuestalColumn
            {
                get { return this.columnaCuentaPresupuestal; }
            }

            public DataColumn CodPadreColumn
            {
                get { return this.columnaCodPadre; }
            }

            public DataColumn NivelColumn
            {
                get { return this.columnaNivel; }
            }

            public DataColumn CodArbolFormatoColumn
            {
                get { return this.columnaCodArbolFormato; }
            }

            public DataColumn EsGrupoColumn
            {
                get { return this.columnaEsGrupo; }
            }

            public DataColumn ActivoColumn
            {
                get { return this.columnaActivo; }
            }

            /// <summary>
            /// Reads Rows.Count, which is zero when nothing has been loaded.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast holds because the rows of this table are built by NewRowFromBuilder. An
            /// index outside 0 to Count - 1 throws.
            /// </summary>
            public CUENTAPRESUPUESTAL_TCLRow this[int index]
            {
                get { return (CUENTAPRESUPUESTAL_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row with every cell DBNull. The row joins the table only when it
            /// is passed to AddCUENTAPRESUPUESTAL_TCLRow.
            /// </summary>
            public CUENTAPRESUPUESTAL_TCLRow NewCUENTAPRESUPUESTAL_TCLRow()
            {
                return (CUENTAPRESUPUESTAL_TCLRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws if the row already belongs to a table, and that includes adding the
            /// same row a second time.
            /// </summary>
            public void AddCUENTAPRESUPUESTAL_TCLRow(CUENTAPRESUPUESTAL_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Lets Clone and Copy produce this typed table instead of a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new CUENTAPRESUPUESTAL_TCLDataTable();
            }

            /// <summary>
            /// Base-class hook that turns each new row into a CUENTAPRESUPUESTAL_TCLRow, which the
            /// casts in this class rely on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CUENTAPRESUPUESTAL_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(CUENTAPRESUPUESTAL_TCLRow);
            }
        }

        public partial class CUENTAPRESUPUESTAL_TCLRow : DataRow
        {
            /// <summary>
            /// Set once in the constructor from Table, which a row built by the builder already
            /// has.
            /// </summary>
            private CUENTAPRESUPUESTAL_TCLDataTable tabla;

            internal CUENTAPRESUPUESTAL_TCLRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (CUENTAPRESUPUESTAL_TCLDataTable)this.Table;
            }

            /// <summary>
            /// Unboxes the cell to decimal. Reading a DBNull cell throws InvalidCastException, so
            /// test IsCodCuentaPresupuestalNull first; every property of this row behaves the same
            /// way.
            /// </summary>
            public decimal CodCuentaPresupuestal
            {
                get { return (decimal)this[this.tabla.CodCuentaPresupuestalColumn]; }
                set { this[this.tabla.CodCuentaPresupuestalColumn] = value; }
            }

            public string CuentaPresupuestal
            {
                get { return (string)this[this.tabla.CuentaPresupuestalColumn]; }
                set { this[this.tabla.CuentaPresupuestalColumn] = value; }
            }

            public string CodPadre
            {
                get { return (string)this[this.tabla.CodPadreColumn]; }
                set { this[this.tabla.CodPadreColumn] = value; }
            }

            public string Nivel
            {
                get { return (string)this[this.tabla.NivelColumn]; }
                set { this[this.tabla.NivelColumn] = value; }
            }

            public decimal CodArbolFormato
            {
                get { return (decimal)this[this.tabla.CodArbolFormatoColumn]; }
                set { this[this.tabla.CodArbolFormatoColumn] = value; }
            }

            /// <summary>
            /// EsGrupo is stored as a string, not as a bool, so its value is compared as text.
            /// </summary>
            public string EsGrupo
            {
                get { return (string)this[this.tabla.EsGrupoColumn]; }
                set { this[this.tabla.EsGrupoColumn] = value; }
            }

            public string Activo
            {
                get { return (string)this[this.tabla.ActivoColumn]; }
                set { this[this.tabla.ActivoColumn] = value; }
            }

            public bool IsCodCuentaPresupuestalNull()
            {
                return this.IsNull(this.tabla.CodCuentaPresupuestalColumn);
            }

            /// <summary>
            /// Stores DBNull.Value. After this, IsCodCuentaPresupuestalNull returns true and the
            /// property throws on read.
            /// </summary>
            public void SetCodCuentaPresupuestalNull()
            {
                this[this.tabla.CodCuentaPresupuestalColumn] = DBNull.Value;
            }

            public bool IsCuentaPresupuestalNull()
            {
                return this.IsNull(this.tabla.CuentaPresupuestalColumn);
            }

            public void SetCuentaPresupuestalNull()
            {
                this[this.tabla.CuentaPresupuestalColumn] = DBNull.Value;
            }

            public bool IsCodPadreNull()
            {
                return this.IsNull(this.tabla.CodPadreColumn);
            }

            public void SetCodPadreNull()
            {
                this[this.tabla.CodPadreColumn] = DBNull.Value;
            }

            public bool IsNivelNull()
            {
                return this.IsNull(this.tabla.NivelColumn);
            }

            public void SetNivelNull()
            {
                this[this.tabla.NivelColumn] = DBNull.Value;
            }

            public bool IsCodArbolFormatoNull()
            {
                return this.IsNull(this.tabla.CodArbolFormatoColumn);
            }

            public void SetCodArbolFormatoNull()
            {
                this[this.tabla.CodArbolFormatoColumn] = DBNull.Value;
            }

            public bool IsEsGrupoNull()
            {
                return this.IsNull(this.tabla.EsGrupoColumn);
            }

            public void SetEsGrupoNull()
            {
                this[this.tabla.EsGrupoColumn] = DBNull.Value;
            }

            /// <summary>
            /// Returns true for a new row until Activo is assigned, because the column has no
            /// default value.
            /// </summary>
            public bool IsActivoNull()
            {
                return this.IsNull(this.tabla.ActivoColumn);
            }

            public void SetActivoNull()
            {
                this[this.tabla.ActivoColumn] = DBNull.Value;
            }
        }
    }
}
