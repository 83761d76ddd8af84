/*
 * Provides a typed in-memory table, ProcesoLiquidacionDet_TCL, with decimal CodProceso and
 * CodFrecuencia columns, a DateTime FechaCorte and a string CodConceptoGrupo. The DataSet creates
 * this single table in its constructor and exposes it through a property. The table class keeps
 * one DataColumn per field and routes row creation through its overrides, so its rows are
 * ProcesoLiquidacionDet_TCLRow. Each row reads and writes its cells through those columns, and
 * empty cells hold DBNull.Value, handled with the Is...Null and Set...Null methods.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado ProcesoLiquidacionDetDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ProcesoLiquidacionDetDs : DataSet
    {
        private ProcesoLiquidacionDet_TCLDataTable tablaProcesoLiquidacionDet_TCL;

        public ProcesoLiquidacionDetDs()
        {
            this.DataSetName = "ProcesoLiquidacionDetDs";
            this.tablaProcesoLiquidacionDet_TCL = new ProcesoLiquidacionDet_TCLDataTable();
            // Adding the table to Tables links it to the DataSet; the field and
            // Tables["ProcesoLiquidacionDet_TCL"] are the same object.
            this.Tables.Add(this.tablaProcesoLiquidacionDet_TCL);
        }

        public ProcesoLiquidacionDet_TCLDataTable ProcesoLiquidacionDet_TCL
        {
            get { return this.tablaProcesoLiquidacionDet_TCL; }
        }

        [Serializable]
        public partial class ProcesoLiquidacionDet_TCLDataTable : TypedTableBase<ProcesoLiquidacionDet_TCLRow>
        {
            private DataColumn columnaCodProceso;
            private DataColumn columnaCodFrecuencia;
            private DataColumn columnaFechaCorte;
            private DataColumn columnaCodConceptoGrupo;

            public ProcesoLiquidacionDet_TCLDataTable()
            {
                this.TableName = "ProcesoLiquidacionDet_TCL";
                this.columnaCodProceso = new DataColumn("CodProceso", typeof(decimal));
                this.Columns.Add(this.columnaCodProceso);
                this.columnaCodFrecuencia = new DataColumn("CodFrecuencia", typeof(decimal));
                this.Columns.Add(this.columnaCodFrecuencia);
                // FechaCorte is the one DateTime column; the others are decimal or string.
                this.columnaFechaCorte = new DataColumn("FechaCorte", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCorte);
                this.columnaCodConceptoGrupo = new DataColumn("CodConceptoGrupo", typeof(string));
                this.Columns.Add(this.columnaCodConceptoGrupo);
            }

            /// <summary>
            /// Rebuilds the table through the DataTable base; the four column fields are assigned
            /// only in the parameterless constructor.
            /// </summary>
            protected ProcesoLiquidacionDet_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodProcesoColumn
            {
                get { return this.columnaCodProceso; }
            }

            public DataColumn CodFrecuenciaColumn
            {
                get { return this.columnaCodFrecuencia; }
            }

            public DataColumn FechaCorteColumn
            {
                get { return this.columnaFechaCorte; }
            }

            public DataColumn CodConceptoGrupoColumn
            {
                get { return this.columnaCodConceptoGrupo; }
            }

            public int Count
            {
                // Counts every row in Rows, including rows marked deleted whose changes have not
                // yet been accepted.
                get { return this.Rows.Count; }
            }

            public ProcesoLiquidacionDet_TCLRow this[int index]
            {
                // The cast holds because every row of this table comes from NewRowFromBuilder.
                get { return (ProcesoLiquidacionDet_TCLRow)this.Rows[index]; }
            }

            public ProcesoLiquidacionDet_TCLRow NewProcesoLiquidacionDet_TCLRow()
            {
                // The new row is detached; it joins Rows and Count only after
                // AddProcesoLiquidacionDet_TCLRow.
                return (ProcesoLiquidacionDet_TCLRow)this.NewRow();
            }

            public void AddProcesoLiquidacionDet_TCLRow(ProcesoLiquidacionDet_TCLRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this, so the copy is again a
                // ProcesoLiquidacionDet_TCLDataTable.
                return new ProcesoLiquidacionDet_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ProcesoLiquidacionDet_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ProcesoLiquidacionDet_TCLRow);
            }
        }

        public partial class ProcesoLiquidacionDet_TCLRow : DataRow
        {
            private ProcesoLiquidacionDet_TCLDataTable tabla;

            internal ProcesoLiquidacionDet_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Captured once from the row's table, so property access skips the cast.
                this.tabla = (ProcesoLiquidacionDet_TCLDataTable)this.Table;
            }

            public decimal CodProceso
            {
                // Unboxing DBNull.Value to decimal throws InvalidCastException, so test
                // IsCodProcesoNull before reading; CodFrecuencia follows the same rule.
                get { return (decimal)this[this.tabla.CodProcesoColumn]; }
                set { this[this.tabla.CodProcesoColumn] = value; }
            }

            public decimal CodFrecuencia
            {
                get { return (decimal)this[this.tabla.CodFrecuenciaColumn]; }
                set { this[this.tabla.CodFrecuenciaColumn] = value; }
            }

            public DateTime FechaCorte
            {
                // A DateTime cannot be null, so reading an empty FechaCorte throws here; check
                // IsFechaCorteNull first.
                get { return (DateTime)this[this.tabla.FechaCorteColumn]; }
                set { this[this.tabla.FechaCorteColumn] = value; }
            }

            public string CodConceptoGrupo
            {
                // Casting DBNull.Value to string also throws, so check IsCodConceptoGrupoNull
                // first.
                get { return (string)this[this.tabla.CodConceptoGrupoColumn]; }
                set { this[this.tabla.CodConceptoGrupoColumn] = value; }
            }

            public bool IsCodProcesoNull()
            {
                return this.IsNull(this.tabla.CodProcesoColumn);
            }

            public void SetCodProcesoNull()
            {
                this[this.tabla.CodProcesoColumn] = DBNull.Value;
            }

            public bool IsCodFrecuenciaNull()
            {
                return this.IsNull(this.tabla.CodFrecuenciaColumn);
            }

            public void SetCodFrecuenciaNull()
            {
                this[this.tabla.CodFrecuenciaColumn] = DBNull.Value;
            }

            public bool IsFechaCorteNull()
            {
                return this.IsNull(this.tabla.FechaCorteColumn);
            }

            public void SetFechaCorteNull()
            {
                // This is the only way to clear FechaCorte, since its setter takes a non-null
                // DateTime.
                this[this.tabla.FechaCorteColumn] = DBNull.Value;
            }

            public bool IsCodConceptoGrupoNull()
            {
                return this.IsNull(this.tabla.CodConceptoGrupoColumn);
            }

            public void SetCodConceptoGrupoNull()
            {
                this[this.tabla.CodConceptoGrupoColumn] = DBNull.Value;
            }
        }
    }
}
