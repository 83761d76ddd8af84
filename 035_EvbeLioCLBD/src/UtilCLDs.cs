/*
 * Defines a DataSet, in namespace EvbeLio.CL.Modelo, with one table, FraccionFecha, whose rows
 * pair a FechaIni and a FechaFin with a decimal Valor. Callers add rows either through
 * NewFraccionFechaRow and AddFraccionFechaRow(row), or in one step through the overload that takes
 * the three values and builds, fills and attaches the row. Each FraccionFechaRow reads and writes
 * its cells through the column objects of the table it caches when built.
 */
using System;
using System.Data;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// DataSet tipado UtilCLDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class UtilCLDs : DataSet
    {
        private FraccionFechaDataTable tablaFraccionFecha;

        public UtilCLDs()
        {
            this.DataSetName = "UtilCLDs";
            this.tablaFraccionFecha = new FraccionFechaDataTable();
            // Created and added once here, so the FraccionFecha property and
            // Tables["FraccionFecha"] return the same table.
            this.Tables.Add(this.tablaFraccionFecha);
        }

        public FraccionFechaDataTable FraccionFecha
        {
            get { return this.tablaFraccionFecha; }
        }

        [Serializable]
        public partial class FraccionFechaDataTable : TypedTableBase<FraccionFechaRow>
        {
            private DataColumn columnaFechaIni;
            private DataColumn columnaValor;
            private DataColumn columnaFechaFin;

            public FraccionFechaDataTable()
            {
                this.TableName = "FraccionFecha";
                // Column order is FechaIni, Valor, FechaFin, so ItemArray index 1 is Valor. No key
                // or default is set, so a new row holds DBNull in all three cells, and overlapping
                // or duplicate ranges are accepted.
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
            }

            protected FraccionFechaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            /// <summary>
            /// Includes rows marked Deleted until AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public FraccionFechaRow this[int index]
            {
                get { return (FraccionFechaRow)this.Rows[index]; }
            }

            public FraccionFechaRow NewFraccionFechaRow()
            {
                return (FraccionFechaRow)this.NewRow();
            }

            public void AddFraccionFechaRow(FraccionFechaRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// The parameter order (FechaIni, FechaFin, Valor) differs from the column order.
            /// Example: AddFraccionFechaRow(d1, d2, 5m) stores ItemArray {d1, 5m, d2}. Nothing
            /// checks that FechaIni is not after FechaFin.
            /// </summary>
            public FraccionFechaRow AddFraccionFechaRow(DateTime FechaIni, DateTime FechaFin, decimal Valor)
            {
                FraccionFechaRow fila = this.NewFraccionFechaRow();
                fila.FechaIni = FechaIni;
                fila.FechaFin = FechaFin;
                fila.Valor = Valor;
                // All three cells are set before Rows.Add, so the RowChanged event raised by the
                // add sees a complete row.
                this.Rows.Add(fila);
                // Returns the attached row so callers can keep using it without indexing the
                // table.
                return fila;
            }

            protected override DataTable CreateInstance()
            {
                return new FraccionFechaDataTable();
            }

            /// <summary>
            /// DataTable.NewRow calls this override, which is why NewFraccionFechaRow can cast its
            /// result.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FraccionFechaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FraccionFechaRow);
            }
        }

        public partial class FraccionFechaRow : DataRow
        {
            private FraccionFechaDataTable tabla;

            internal FraccionFechaRow(DataRowBuilder rb) : base(rb)
            {
                // Rows are built only by this table's NewRowFromBuilder, so the cast holds.
                this.tabla = (FraccionFechaDataTable)this.Table;
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public decimal Valor
            {
                // Reading Valor, FechaIni or FechaFin when the cell holds DBNull throws
                // InvalidCastException; check IsValorNull or the matching method first.
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }

            public void SetValorNull()
            {
                // Stores DBNull.Value. A Valor of 0 is a value, not null, so IsValorNull stays
                // false after Valor is set to 0.
                this[this.tabla.ValorColumn] = DBNull.Value;
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public void SetFechaFinNull()
            {
                this[this.tabla.FechaFinColumn] = DBNull.Value;
            }

        }
    }
}
