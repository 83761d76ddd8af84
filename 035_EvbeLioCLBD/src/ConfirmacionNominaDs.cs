/*
 * Defines a typed DataSet with two tables. VinculacionConfirmar is a list of NumVinculacion
 * values. InformacionReteFuente stores, for a NumVinculacion, a FechaIni to FechaFin range and a
 * decimal Valor. The constructor creates both tables and adds them to Tables in that order, so
 * index 0 is VinculacionConfirmar and index 1 is InformacionReteFuente. No DataRelation, key or
 * unique constraint is declared, so the tables match only by comparing NumVinculacion values, and
 * neither table rejects duplicates. Each table produces its own row type through its
 * NewRowFromBuilder override, which the typed indexers and factories rely on when they cast.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado ConfirmacionNominaDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ConfirmacionNominaDs : DataSet
    {
        private VinculacionConfirmarDataTable tablaVinculacionConfirmar;
        private InformacionReteFuenteDataTable tablaInformacionReteFuente;

        public ConfirmacionNominaDs()
        {
            this.DataSetName = "ConfirmacionNominaDs";
            // The tables are kept in fields, so the properties below return the same instances
            // that Tables holds.
            this.tablaVinculacionConfirmar = new VinculacionConfirmarDataTable();
            this.Tables.Add(this.tablaVinculacionConfirmar);
            this.tablaInformacionReteFuente = new InformacionReteFuenteDataTable();
            this.Tables.Add(this.tablaInformacionReteFuente);
        }

        public VinculacionConfirmarDataTable VinculacionConfirmar
        {
            get { return this.tablaVinculacionConfirmar; }
        }

        public InformacionReteFuenteDataTable InformacionReteFuente
        {
            get { return this.tablaInformacionReteFuente; }
        }

        [Serializable]
        public partial class VinculacionConfirmarDataTable : TypedTableBase<VinculacionConfirmarRow>
        {
            private DataColumn columnaNumVinculacion;

            public VinculacionConfirmarDataTable()
            {
                this.TableName = "VinculacionConfirmar";
                // Uses the same name and type as the first column of InformacionReteFuente, but
                // nothing requires a value here to have matching rows there.
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
            }

            protected VinculacionConfirmarDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            /// <summary>
            /// Rows.Count also includes rows marked Deleted that AcceptChanges has not yet removed.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public VinculacionConfirmarRow this[int index]
            {
                get { return (VinculacionConfirmarRow)this.Rows[index]; }
            }

            public VinculacionConfirmarRow NewVinculacionConfirmarRow()
            {
                // The cast holds because NewRow goes through NewRowFromBuilder; the new row is
                // detached until AddVinculacionConfirmarRow adds it.
                return (VinculacionConfirmarRow)this.NewRow();
            }

            public void AddVinculacionConfirmarRow(VinculacionConfirmarRow row)
            {
                // Rows.Add throws if the row already belongs to a table.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this, so copies keep the typed table and rows.
                return new VinculacionConfirmarDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VinculacionConfirmarRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VinculacionConfirmarRow);
            }
        }

        public partial class VinculacionConfirmarRow : DataRow
        {
            private VinculacionConfirmarDataTable tabla;

            internal VinculacionConfirmarRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table for column access; only NewRowFromBuilder creates these
                // rows, so the cast holds.
                this.tabla = (VinculacionConfirmarDataTable)this.Table;
            }

            public decimal NumVinculacion
            {
                // Unboxing a DBNull cell throws InvalidCastException; check IsNumVinculacionNull
                // first.
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public bool IsNumVinculacionNull()
            {
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            public void SetNumVinculacionNull()
            {
                this[this.tabla.NumVinculacionColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class InformacionReteFuenteDataTable : TypedTableBase<InformacionReteFuenteRow>
        {
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaValor;

            public InformacionReteFuenteDataTable()
            {
                // Columns are added in this order, so by position NumVinculacion is 0, FechaIni 1,
                // FechaFin 2 and Valor 3.
                this.TableName = "InformacionReteFuente";
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                // No check relates the two dates, so a row may have FechaIni after FechaFin, and
                // one NumVinculacion may have several rows, each with its own range and Valor.
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
            }

            protected InformacionReteFuenteDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            /// <summary>
            /// Rows.Count also includes rows marked Deleted that AcceptChanges has not yet removed.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public InformacionReteFuenteRow this[int index]
            {
                get { return (InformacionReteFuenteRow)this.Rows[index]; }
            }

            public InformacionReteFuenteRow NewInformacionReteFuenteRow()
            {
                // The cast holds because NewRow goes through NewRowFromBuilder; the new row is
                // detached until AddInformacionReteFuenteRow adds it.
                return (InformacionReteFuenteRow)this.NewRow();
            }

            public void AddInformacionReteFuenteRow(InformacionReteFuenteRow row)
            {
                // Rows.Add throws if the row already belongs to a table.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this, so copies keep the typed table and rows.
                return new InformacionReteFuenteDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new InformacionReteFuenteRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(InformacionReteFuenteRow);
            }
        }

        public partial class InformacionReteFuenteRow : DataRow
        {
            private InformacionReteFuenteDataTable tabla;

            internal InformacionReteFuenteRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table so the four accessors reach their columns directly; the
                // cast holds since only NewRowFromBuilder creates these rows.
                this.tabla = (InformacionReteFuenteDataTable)this.Table;
            }

            public decimal NumVinculacion
            {
                // Each getter here unboxes the cell, and a DBNull value throws
                // InvalidCastException, so call the matching Is...Null method before reading.
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public DateTime FechaIni
            {
                // Every column allows DBNull, so a row added with only NumVinculacion set throws
                // here until FechaIni is assigned.
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public decimal Valor
            {
                // Check IsValorNull before adding up Valor across rows, because a single DBNull
                // cell makes the read throw.
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public bool IsNumVinculacionNull()
            {
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            public void SetNumVinculacionNull()
            {
                this[this.tabla.NumVinculacionColumn] = DBNull.Value;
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

            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }

            /// <summary>
            /// After this call the Valor getter throws until a decimal is assigned again.
            /// </summary>
            public void SetValorNull()
            {
                this[this.tabla.ValorColumn] = DBNull.Value;
            }
        }
    }
}
