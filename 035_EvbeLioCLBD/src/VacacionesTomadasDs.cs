/*
 * Declares a typed DataSet with one table, VacacionesTomadas_TCL, of twelve columns, each with a
 * typed property and an Is/Set null pair on the row class. The DataSet constructor builds the
 * table, adds it to Tables and caches it; the table constructor creates the columns and keeps each
 * one in a field. Row accessors go through the row's cached table to those column objects, so no
 * name lookup happens per read. The table overrides the factory hooks, so every row it creates,
 * whether from NewRow, Fill or Load, is a VacacionesTomadas_TCLRow.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado VacacionesTomadasDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class VacacionesTomadasDs : DataSet
    {
        /// <summary>
        /// Same object as Tables[0]; the VacacionesTomadas_TCL property returns this field.
        /// </summary>
        private VacacionesTomadas_TCLDataTable tablaVacacionesTomadas_TCL;

        public VacacionesTomadasDs()
        {
            this.DataSetName = "VacacionesTomadasDs";
            this.tablaVacacionesTomadas_TCL = new VacacionesTomadas_TCLDataTable();
            this.Tables.Add(this.tablaVacacionesTomadas_TCL);
        }

        public VacacionesTomadas_TCLDataTable VacacionesTomadas_TCL
        {
            get { return this.tablaVacacionesTomadas_TCL; }
        }

        [Serializable]
        public partial class VacacionesTomadas_TCLDataTable : TypedTableBase<VacacionesTomadas_TCLRow>
        {
            /// <summary>
            /// One field per column, handed out by the Column properties and used by every row
            /// accessor.
            /// </summary>
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaProceso;
            private DataColumn columnaEstado;
            private DataColumn columnaFechaLiquidacion;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaFechaRetorno;
            private DataColumn columnaTipo;
            private DataColumn columnaCodActoAdministrativo;
            private DataColumn columnaActoAdministrativoFecha;
            private DataColumn columnaActoAdministrativoNumero;
            private DataColumn columnaValor;

            public VacacionesTomadas_TCLDataTable()
            {
                this.TableName = "VacacionesTomadas_TCL";
                // Ordinals follow the order of Add: NumVinculacion 0, Proceso 1, Estado 2,
                // FechaLiquidacion 3, FechaIni 4, FechaFin 5, FechaRetorno 6, Tipo 7,
                // CodActoAdministrativo 8, ActoAdministrativoFecha 9, ActoAdministrativoNumero 10,
                // Valor 11. DataAdapter.Fill maps source columns to these by name, not by
                // position.
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaProceso = new DataColumn("Proceso", typeof(string));
                this.Columns.Add(this.columnaProceso);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                this.columnaFechaLiquidacion = new DataColumn("FechaLiquidacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaLiquidacion);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaFechaRetorno = new DataColumn("FechaRetorno", typeof(DateTime));
                this.Columns.Add(this.columnaFechaRetorno);
                this.columnaTipo = new DataColumn("Tipo", typeof(string));
                this.Columns.Add(this.columnaTipo);
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaCodActoAdministrativo);
                this.columnaActoAdministrativoFecha = new DataColumn("ActoAdministrativoFecha", typeof(DateTime));
                this.Columns.Add(this.columnaActoAdministrativoFecha);
                this.columnaActoAdministrativoNumero = new DataColumn("ActoAdministrativoNumero", typeof(string));
                this.Columns.Add(this.columnaActoAdministrativoNumero);
                // No primary key or unique constraint is declared, so two rows with the same
                // NumVinculacion are both accepted, and Rows.Find has no key to search by.
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
            }

            /// <summary>
            /// Serialization constructor; the base DataTable restores schema and rows from info.
            /// </summary>
            protected VacacionesTomadas_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Callers can pass these column objects to row indexers, IsNull or expressions,
            /// avoiding a name lookup.
            /// </summary>
            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn ProcesoColumn
            {
                get { return this.columnaProceso; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn FechaLiquidacionColumn
            {
                get { return this.columnaFechaLiquidacion; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn FechaRetornoColumn
            {
                get { return this.columnaFechaRetorno; }
            }

            public DataColumn TipoColumn
            {
                get { return this.columnaTipo; }
            }

            public DataColumn CodActoAdministrativoColumn
            {
                get { return this.columnaCodActoAdministrativo; }
            }

            public DataColumn ActoAdministrativoFechaColumn
            {
                get { return this.columnaActoAdministrativoFecha; }
            }

            public DataColumn ActoAdministrativoNumeroColumn
            {
                get { return this.columnaActoAdministrativoNumero; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            /// <summary>
            /// Returns Rows.Count, which includes rows marked Deleted until AcceptChanges removes
            /// them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at that position; an index outside 0 to Count-1 throws from Rows.
            /// </summary>
            public VacacionesTomadas_TCLRow this[int index]
            {
                get { return (VacacionesTomadas_TCLRow)this.Rows[index]; }
            }

            public VacacionesTomadas_TCLRow NewVacacionesTomadas_TCLRow()
            {
                // The returned row has all twelve columns set to DBNull, since no column sets a
                // DefaultValue, and it stays detached until AddVacacionesTomadas_TCLRow.
                return (VacacionesTomadas_TCLRow)this.NewRow();
            }

            public void AddVacacionesTomadas_TCLRow(VacacionesTomadas_TCLRow row)
            {
                // Rows.Add attaches the row and marks it Added; passing a row that already belongs
                // to a table throws.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this, so copies of the table keep this class.
                return new VacacionesTomadas_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Every row this table creates passes through here, which keeps the casts in the
                // indexer and in NewVacacionesTomadas_TCLRow valid.
                return new VacacionesTomadas_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                // The base uses this type when it creates arrays of rows for this table.
                return typeof(VacacionesTomadas_TCLRow);
            }
        }

        public partial class VacacionesTomadas_TCLRow : DataRow
        {
            private VacacionesTomadas_TCLDataTable tabla;

            internal VacacionesTomadas_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Internal, so only this assembly builds it; the cast holds because the table's
                // NewRowFromBuilder supplies the builder.
                this.tabla = (VacacionesTomadas_TCLDataTable)this.Table;
            }

            public decimal NumVinculacion
            {
                // The cast throws InvalidCastException when the field holds DBNull, which every
                // field of a new row does, so callers check IsNumVinculacionNull first; every
                // getter in this class behaves the same way.
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public string Proceso
            {
                // Returns the stored string as is; an empty string and DBNull are different
                // states, and only the latter makes this getter throw.
                get { return (string)this[this.tabla.ProcesoColumn]; }
                set { this[this.tabla.ProcesoColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public DateTime FechaLiquidacion
            {
                // All four date columns of the row, FechaLiquidacion through FechaRetorno, are
                // independent; nothing here enforces any order among them.
                get { return (DateTime)this[this.tabla.FechaLiquidacionColumn]; }
                set { this[this.tabla.FechaLiquidacionColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public DateTime FechaRetorno
            {
                get { return (DateTime)this[this.tabla.FechaRetornoColumn]; }
                set { this[this.tabla.FechaRetornoColumn] = value; }
            }

            public string Tipo
            {
                get { return (string)this[this.tabla.TipoColumn]; }
                set { this[this.tabla.TipoColumn] = value; }
            }

            public decimal CodActoAdministrativo
            {
                // CodActoAdministrativo is stored as decimal while ActoAdministrativoNumero is a
                // string, so the two act columns use different types.
                get { return (decimal)this[this.tabla.CodActoAdministrativoColumn]; }
                set { this[this.tabla.CodActoAdministrativoColumn] = value; }
            }

            public DateTime ActoAdministrativoFecha
            {
                get { return (DateTime)this[this.tabla.ActoAdministrativoFechaColumn]; }
                set { this[this.tabla.ActoAdministrativoFechaColumn] = value; }
            }

            public string ActoAdministrativoNumero
            {
                get { return (string)this[this.tabla.ActoAdministrativoNumeroColumn]; }
                set { this[this.tabla.ActoAdministrativoNumeroColumn] = value; }
            }

            public decimal Valor
            {
                // Valor is decimal, so an amount such as 1234.56 is kept exactly, with no binary
                // rounding.
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public bool IsNumVinculacionNull()
            {
                // True for every field of a fresh row from NewVacacionesTomadas_TCLRow until a
                // value is set.
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            public void SetNumVinculacionNull()
            {
                // AllowDBNull stays at its default of true, so DBNull is accepted here and in
                // every Set null method below.
                this[this.tabla.NumVinculacionColumn] = DBNull.Value;
            }

            public bool IsProcesoNull()
            {
                return this.IsNull(this.tabla.ProcesoColumn);
            }

            public void SetProcesoNull()
            {
                this[this.tabla.ProcesoColumn] = DBNull.Value;
            }

            public bool IsEstadoNull()
            {
                return this.IsNull(this.tabla.EstadoColumn);
            }

            public void SetEstadoNull()
            {
                this[this.tabla.EstadoColumn] = DBNull.Value;
            }

            public bool IsFechaLiquidacionNull()
            {
                return this.IsNull(this.tabla.FechaLiquidacionColumn);
            }

            public void SetFechaLiquidacionNull()
            {
                this[this.tabla.FechaLiquidacionColumn] = DBNull.Value;
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public void SetFechaFinNull()
            {
                this[this.tabla.FechaFinColumn] = DBNull.Value;
            }

            public bool IsFechaRetornoNull()
            {
                return this.IsNull(this.tabla.FechaRetornoColumn);
            }

            public void SetFechaRetornoNull()
            {
                this[this.tabla.FechaRetornoColumn] = DBNull.Value;
            }

            public bool IsTipoNull()
            {
                return this.IsNull(this.tabla.TipoColumn);
            }

            public void SetTipoNull()
            {
                this[this.tabla.TipoColumn] = DBNull.Value;
            }

            public bool IsCodActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.CodActoAdministrativoColumn);
            }

            public void SetCodActoAdministrativoNull()
            {
                this[this.tabla.CodActoAdministrativoColumn] = DBNull.Value;
            }

            public bool IsActoAdministrativoFechaNull()
            {
                return this.IsNull(this.tabla.ActoAdministrativoFechaColumn);
            }

            public void SetActoAdministrativoFechaNull()
            {
                this[this.tabla.ActoAdministrativoFechaColumn] = DBNull.Value;
            }

            public bool IsActoAdministrativoNumeroNull()
            {
                return this.IsNull(this.tabla.ActoAdministrativoNumeroColumn);
            }

            public void SetActoAdministrativoNumeroNull()
            {
                this[this.tabla.ActoAdministrativoNumeroColumn] = DBNull.Value;
            }

            public bool IsValorNull()
            {
                // Check this before reading Valor, since the getter's decimal cast throws on
                // DBNull.
                return this.IsNull(this.tabla.ValorColumn);
            }

            public void SetValorNull()
            {
                // After this, IsValorNull returns true and reading Valor throws until a new value
                // is set.
                this[this.tabla.ValorColumn] = DBNull.Value;
            }
        }
    }
}
