/*
 * Holds one typed table in memory, CosteoProceso_TCL, with six columns: the date column FechaCorte
 * and five string columns. The DataSet creates the table once and exposes it. The table defines
 * its columns in a fixed order and creates rows of its own row class. Each row reads and writes
 * its cells through the column objects that the table holds. Every cell of a new row starts as
 * DBNull, so callers test IsXxxNull before they read a typed property.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado CosteoProcesoDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class CosteoProcesoDs : DataSet
    {
        /// <summary>
        /// Created in the constructor and registered in Tables, so the property and a lookup by
        /// name in Tables return the same instance.
        /// </summary>
        private CosteoProceso_TCLDataTable tablaCosteoProceso_TCL;

        public CosteoProcesoDs()
        {
            this.DataSetName = "CosteoProcesoDs";
            this.tablaCosteoProceso_TCL = new CosteoProceso_TCLDataTable();
            // Registering the table makes it part of the DataSet, so it is included when the
            // DataSet is copied, merged or serialized.
            this.Tables.Add(this.tablaCosteoProceso_TCL);
        }

        public CosteoProceso_TCLDataTable CosteoProceso_TCL
        {
            get { return this.tablaCosteoProceso_TCL; }
        }

        [Serializable]
        public partial class CosteoProceso_TCLDataTable : TypedTableBase<CosteoProceso_TCLRow>
        {
            private DataColumn columnaCosteoProceso;
            private DataColumn columnaFechaCorte;
            private DataColumn columnaCodConceptoGrupo;
            private DataColumn columnaGradoPorDefecto;
            private DataColumn columnaMultiplicador;
            private DataColumn columnaEstado;

            /// <summary>
            /// Columns are added in this order, which fixes their ordinals at 0 to 5, and ItemArray
            /// and index-based access depend on that order. No column has a default value or a NOT
            /// NULL rule, so every cell of a new row is DBNull.
            /// </summary>
            public CosteoProceso_TCLDataTable()
            {
                this.TableName = "CosteoProceso_TCL";
                this.columnaCosteoProceso = new DataColumn("CosteoProceso", typeof(string));
                this.Columns.Add(this.columnaCosteoProceso);
                this.columnaFechaCorte = new DataColumn("FechaCorte", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCorte);
                this.columnaCodConceptoGrupo = new DataColumn("CodConceptoGrupo", typeof(string));
                this.Columns.Add(this.columnaCodConceptoGrupo);
                this.columnaGradoPorDefecto = new DataColumn("GradoPorDefecto", typeof(string));
                this.Columns.Add(this.columnaGradoPorDefecto);
                this.columnaMultiplicador = new DataColumn("Multiplicador", typeof(string));
                this.Columns.Add(this.columnaMultiplicador);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
            }

            protected CosteoProceso_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CosteoProcesoColumn
            {
                get { return this.columnaCosteoProceso; }
            }

            public DataColumn FechaCorteColumn
            {
                get { return this.columnaFechaCorte; }
            }

            public DataColumn CodConceptoGrupoColumn
            {
                get { return this.columnaCodConceptoGrupo; }
            }

            public DataColumn GradoPorDefectoColumn
            {
                get { return this.columnaGradoPorDefecto; }
            }

            public DataColumn MultiplicadorColumn
            {
                get { return this.columnaMultiplicador; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            /// <summary>
            /// Returns the same value as Rows.Count, which is zero for an empty table.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at the given position. An index outside 0 to Count - 1 throws from
            /// Rows.
            /// </summary>
            public CosteoProceso_TCLRow this[int index]
            {
                get { return (CosteoProceso_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow goes through NewRowFromBuilder below, so the cast succeeds. The returned row
            /// is detached and only joins the table when it is passed to AddCosteoProceso_TCLRow.
            /// </summary>
            public CosteoProceso_TCLRow NewCosteoProceso_TCLRow()
            {
                return (CosteoProceso_TCLRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws if the row already belongs to a table, whether this one or another,
            /// so rows for this table should come from NewCosteoProceso_TCLRow.
            /// </summary>
            public void AddCosteoProceso_TCLRow(CosteoProceso_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// The DataTable base calls this when it clones or copies the table, so the copy keeps
            /// the typed columns and rows.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new CosteoProceso_TCLDataTable();
            }

            /// <summary>
            /// The base calls this hook to build each row, and that is what makes the rows of this
            /// table CosteoProceso_TCLRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CosteoProceso_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(CosteoProceso_TCLRow);
            }
        }

        public partial class CosteoProceso_TCLRow : DataRow
        {
            /// <summary>
            /// Owning table, cached once so that each property reaches its column object without
            /// casting Table again.
            /// </summary>
            private CosteoProceso_TCLDataTable tabla;

            internal CosteoProceso_TCLRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (CosteoProceso_TCLDataTable)this.Table;
            }

            public string CosteoProceso
            {
                get { return (string)this[this.tabla.CosteoProcesoColumn]; }
                set { this[this.tabla.CosteoProcesoColumn] = value; }
            }

            /// <summary>
            /// Unboxes the cell as DateTime. A DBNull cell throws InvalidCastException, so check
            /// IsFechaCorteNull first; the string properties follow the same rule.
            /// </summary>
            public DateTime FechaCorte
            {
                get { return (DateTime)this[this.tabla.FechaCorteColumn]; }
                set { this[this.tabla.FechaCorteColumn] = value; }
            }

            public string CodConceptoGrupo
            {
                get { return (string)this[this.tabla.CodConceptoGrupoColumn]; }
                set { this[this.tabla.CodConceptoGrupoColumn] = value; }
            }

            public string GradoPorDefecto
            {
                get { return (string)this[this.tabla.GradoPorDefectoColumn]; }
                set { this[this.tabla.GradoPorDefectoColumn] = value; }
            }

            public string Multiplicador
            {
                get { return (string)this[this.tabla.MultiplicadorColumn]; }
                set { this[this.tabla.MultiplicadorColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public bool IsCosteoProcesoNull()
            {
                return this.IsNull(this.tabla.CosteoProcesoColumn);
            }

            /// <summary>
            /// Sets the cell to DBNull. After this, CosteoProceso throws on read and
            /// IsCosteoProcesoNull returns true.
            /// </summary>
            public void SetCosteoProcesoNull()
            {
                this[this.tabla.CosteoProcesoColumn] = DBNull.Value;
            }

            public bool IsFechaCorteNull()
            {
                return this.IsNull(this.tabla.FechaCorteColumn);
            }

            public void SetFechaCorteNull()
            {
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

            public bool IsGradoPorDefectoNull()
            {
                return this.IsNull(this.tabla.GradoPorDefectoColumn);
            }

            public void SetGradoPorDefectoNull()
            {
                this[this.tabla.GradoPorDefectoColumn] = DBNull.Value;
            }

            public bool IsMultiplicadorNull()
            {
                return this.IsNull(this.tabla.MultiplicadorColumn);
            }

            public void SetMultiplicadorNull()
            {
                this[this.tabla.MultiplicadorColumn] = DBNull.Value;
            }

            public bool IsEstadoNull()
            {
                return this.IsNull(this.tabla.EstadoColumn);
            }

            public void SetEstadoNull()
            {
                this[this.tabla.EstadoColumn] = DBNull.Value;
            }
        }
    }
}
