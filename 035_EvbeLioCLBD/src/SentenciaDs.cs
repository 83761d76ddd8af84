/*
 * Defines a DataSet with one table, Sentencia, of nine columns: four decimal codes (CodSentencia,
 * CodSentenciaTipo, CodSentenciaMetodo, CodActoAdministrativo), three DateTime values (FechaIni,
 * FechaFin, FechaActoAdministrativo) and two strings (NumeroActoAdministrativo, Obs). The table
 * holds one field per column and exposes it. Each SentenciaRow reaches its cells through those
 * column objects on the table it caches when built. Rows are made with NewSentenciaRow, filled
 * through the typed properties and attached with AddSentenciaRow. Because decimal and DateTime
 * cannot be null, emptiness is tested and set through the paired Is...Null and Set...Null methods.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado SentenciaDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class SentenciaDs : DataSet
    {
        private SentenciaDataTable tablaSentencia;

        public SentenciaDs()
        {
            this.DataSetName = "SentenciaDs";
            // Built and added once here; the Sentencia property and Tables["Sentencia"] return
            // this same instance.
            this.tablaSentencia = new SentenciaDataTable();
            this.Tables.Add(this.tablaSentencia);
        }

        public SentenciaDataTable Sentencia
        {
            get { return this.tablaSentencia; }
        }

        [Serializable]
        public partial class SentenciaDataTable : TypedTableBase<SentenciaRow>
        {
            private DataColumn columnaCodSentencia;
            private DataColumn columnaCodSentenciaTipo;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaCodSentenciaMetodo;
            private DataColumn columnaCodActoAdministrativo;
            private DataColumn columnaFechaActoAdministrativo;
            private DataColumn columnaNumeroActoAdministrativo;
            private DataColumn columnaObs;

            /// <summary>
            /// No primary key, unique constraint or default value is set, so a new row starts with
            /// DBNull in all nine cells, two rows may share a CodSentencia, and Rows.Find throws
            /// MissingPrimaryKeyException.
            /// </summary>
            public SentenciaDataTable()
            {
                this.TableName = "Sentencia";
                // Columns are added in this order, so ItemArray positions run 0 CodSentencia, 1
                // CodSentenciaTipo, 2 FechaIni, 3 FechaFin, 4 CodSentenciaMetodo, 5
                // CodActoAdministrativo, 6 FechaActoAdministrativo, 7 NumeroActoAdministrativo, 8
                // Obs; values passed as an ItemArray or to LoadDataRow must follow it.
                this.columnaCodSentencia = new DataColumn("CodSentencia", typeof(decimal));
                this.Columns.Add(this.columnaCodSentencia);
                this.columnaCodSentenciaTipo = new DataColumn("CodSentenciaTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodSentenciaTipo);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaCodSentenciaMetodo = new DataColumn("CodSentenciaMetodo", typeof(decimal));
                this.Columns.Add(this.columnaCodSentenciaMetodo);
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaCodActoAdministrativo);
                this.columnaFechaActoAdministrativo = new DataColumn("FechaActoAdministrativo", typeof(DateTime));
                this.Columns.Add(this.columnaFechaActoAdministrativo);
                this.columnaNumeroActoAdministrativo = new DataColumn("NumeroActoAdministrativo", typeof(string));
                this.Columns.Add(this.columnaNumeroActoAdministrativo);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
            }

            protected SentenciaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Rows and callers index cells by these column objects, which skips a name lookup and
            /// still works if a column's name is changed.
            /// </summary>
            public DataColumn CodSentenciaColumn
            {
                get { return this.columnaCodSentencia; }
            }

            public DataColumn CodSentenciaTipoColumn
            {
                get { return this.columnaCodSentenciaTipo; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn CodSentenciaMetodoColumn
            {
                get { return this.columnaCodSentenciaMetodo; }
            }

            public DataColumn CodActoAdministrativoColumn
            {
                get { return this.columnaCodActoAdministrativo; }
            }

            public DataColumn FechaActoAdministrativoColumn
            {
                get { return this.columnaFechaActoAdministrativo; }
            }

            public DataColumn NumeroActoAdministrativoColumn
            {
                get { return this.columnaNumeroActoAdministrativo; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            /// <summary>
            /// Counts every row in Rows, including rows marked Deleted until AcceptChanges removes
            /// them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// DataRowCollection throws IndexOutOfRangeException when index is negative or at least
            /// Count.
            /// </summary>
            public SentenciaRow this[int index]
            {
                get { return (SentenciaRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow calls NewRowFromBuilder below, so the cast always holds; the returned row is
            /// detached and not counted until AddSentenciaRow.
            /// </summary>
            public SentenciaRow NewSentenciaRow()
            {
                return (SentenciaRow)this.NewRow();
            }

            public void AddSentenciaRow(SentenciaRow row)
            {
                // Rows.Add raises ArgumentException for a row already in this or another table;
                // adding also fires the table's row events.
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call CreateInstance, so a copied table is again a SentenciaDataTable
            /// with typed rows.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new SentenciaDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SentenciaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(SentenciaRow);
            }
        }

        public partial class SentenciaRow : DataRow
        {
            private SentenciaDataTable tabla;

            internal SentenciaRow(DataRowBuilder rb) : base(rb)
            {
                // Rows come only from this table's NewRowFromBuilder, so the cast to
                // SentenciaDataTable holds; caching it spares a cast on each property access.
                this.tabla = (SentenciaDataTable)this.Table;
            }

            public decimal CodSentencia
            {
                // Unboxing DBNull to decimal throws InvalidCastException, so on a new row, or
                // after SetCodSentenciaNull, this getter fails; check IsCodSentenciaNull first.
                // Each decimal and DateTime property below works the same way.
                get { return (decimal)this[this.tabla.CodSentenciaColumn]; }
                // The decimal is boxed and stored, and the column accepts it because its type is
                // decimal.
                set { this[this.tabla.CodSentenciaColumn] = value; }
            }

            public decimal CodSentenciaTipo
            {
                get { return (decimal)this[this.tabla.CodSentenciaTipoColumn]; }
                set { this[this.tabla.CodSentenciaTipoColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            /// <summary>
            /// No check ties FechaIni to FechaFin, so an end before the start, or either one left
            /// DBNull, is stored without error.
            /// </summary>
            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public decimal CodSentenciaMetodo
            {
                get { return (decimal)this[this.tabla.CodSentenciaMetodoColumn]; }
                set { this[this.tabla.CodSentenciaMetodoColumn] = value; }
            }

            public decimal CodActoAdministrativo
            {
                get { return (decimal)this[this.tabla.CodActoAdministrativoColumn]; }
                set { this[this.tabla.CodActoAdministrativoColumn] = value; }
            }

            public DateTime FechaActoAdministrativo
            {
                get { return (DateTime)this[this.tabla.FechaActoAdministrativoColumn]; }
                set { this[this.tabla.FechaActoAdministrativoColumn] = value; }
            }

            public string NumeroActoAdministrativo
            {
                // The string properties also throw on DBNull instead of returning null, so an
                // empty NumeroActoAdministrativo or Obs must be read through its Is...Null method.
                get { return (string)this[this.tabla.NumeroActoAdministrativoColumn]; }
                set { this[this.tabla.NumeroActoAdministrativoColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public bool IsCodSentenciaNull()
            {
                return this.IsNull(this.tabla.CodSentenciaColumn);
            }

            /// <summary>
            /// Example: after row.CodSentencia = 5m and then SetCodSentenciaNull(),
            /// IsCodSentenciaNull() returns true and reading CodSentencia throws
            /// InvalidCastException. These pairs are the typed way to empty a decimal or DateTime
            /// cell, since those types cannot hold null.
            /// </summary>
            public void SetCodSentenciaNull()
            {
                this[this.tabla.CodSentenciaColumn] = DBNull.Value;
            }

            public bool IsCodSentenciaTipoNull()
            {
                return this.IsNull(this.tabla.CodSentenciaTipoColumn);
            }

            public void SetCodSentenciaTipoNull()
            {
                this[this.tabla.CodSentenciaTipoColumn] = DBNull.Value;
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

            public bool IsCodSentenciaMetodoNull()
            {
                return this.IsNull(this.tabla.CodSentenciaMetodoColumn);
            }

            public void SetCodSentenciaMetodoNull()
            {
                this[this.tabla.CodSentenciaMetodoColumn] = DBNull.Value;
            }

            public bool IsCodActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.CodActoAdministrativoColumn);
            }

            public void SetCodActoAdministrativoNull()
            {
                this[this.tabla.CodActoAdministrativoColumn] = DBNull.Value;
            }

            public bool IsFechaActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.FechaActoAdministrativoColumn);
            }

            public void SetFechaActoAdministrativoNull()
            {
                this[this.tabla.FechaActoAdministrativoColumn] = DBNull.Value;
            }

            public bool IsNumeroActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.NumeroActoAdministrativoColumn);
            }

            public void SetNumeroActoAdministrativoNull()
            {
                this[this.tabla.NumeroActoAdministrativoColumn] = DBNull.Value;
            }

            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

            /// <summary>
            /// Stores DBNull.Value, which IsObsNull then reports as true; assigning an empty string
            /// instead leaves IsObsNull false.
            /// </summary>
            public void SetObsNull()
            {
                this[this.tabla.ObsColumn] = DBNull.Value;
            }
        }
    }
}
