/*
 * Declares a DataSet with a single typed table, Anamnesis_TSS, holding three decimal code columns
 * and one string column. The table builds its columns once in its constructor and keeps each one
 * in a field, which the ...Column properties hand out. The row class looks those properties up on
 * its own table to read and write cells, casting each cell to the column's type.
 * NewRowFromBuilder, GetRowType and CreateInstance make the rows and clones of this table come
 * back as Anamnesis_TSSRow.
 */
using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado AnamnesisDs de AnamnesisBD, en su forma más simple: tablas, columnas y filas tipadas que usan sus llamadores.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class AnamnesisDs : DataSet
    {
        public AnamnesisDs()
        {
            this.DataSetName = "AnamnesisDs";
            // Because the typed table is added here, Tables["Anamnesis_TSS"] already carries its
            // four columns before any load, and the collection would reject a second table with
            // that name.
            this.Tables.Add(new Anamnesis_TSSDataTable());
        }

        [Serializable]
        public partial class Anamnesis_TSSDataTable : TypedTableBase<Anamnesis_TSSRow>
        {
            private DataColumn columnaCodAnamnesisTipo;
            private DataColumn columnaCodUnidad;
            private DataColumn columnaCodMaestroEscala;
            private DataColumn columnaAnamnesis;

            public Anamnesis_TSSDataTable()
            {
                this.TableName = "Anamnesis_TSS";
                // Columns.Add gives ordinals in call order, 0 to 3, so code that reads a cell by
                // position depends on this order; the name string is what loaded data and name
                // indexers must match.
                this.columnaCodAnamnesisTipo = new DataColumn("CodAnamnesisTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodAnamnesisTipo);
                this.columnaCodUnidad = new DataColumn("CodUnidad", typeof(decimal));
                this.Columns.Add(this.columnaCodUnidad);
                this.columnaCodMaestroEscala = new DataColumn("CodMaestroEscala", typeof(decimal));
                this.Columns.Add(this.columnaCodMaestroEscala);
                this.columnaAnamnesis = new DataColumn("Anamnesis", typeof(string));
                this.Columns.Add(this.columnaAnamnesis);
            }

            protected Anamnesis_TSSDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodAnamnesisTipoColumn
            {
                get { return this.columnaCodAnamnesisTipo; }
            }

            public DataColumn CodUnidadColumn
            {
                get { return this.columnaCodUnidad; }
            }

            public DataColumn CodMaestroEscalaColumn
            {
                get { return this.columnaCodMaestroEscala; }
            }

            public DataColumn AnamnesisColumn
            {
                get { return this.columnaAnamnesis; }
            }

            /// <summary>
            /// DataTable.Clone and Copy build the new table through CreateInstance, so returning
            /// this type keeps a copy typed.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Anamnesis_TSSDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // NewRow and loads build every row of this table here, which lets the row
                // constructor cast Table without a check.
                return new Anamnesis_TSSRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(Anamnesis_TSSRow);
            }
        }

        public partial class Anamnesis_TSSRow : DataRow
        {
            private Anamnesis_TSSDataTable tabla;

            internal Anamnesis_TSSRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (Anamnesis_TSSDataTable)this.Table;
            }

            public decimal CodAnamnesisTipo
            {
                // A DBNull cell makes this unboxing cast throw InvalidCastException, and this row
                // has no Is...Null method, so test row.IsNull(CodAnamnesisTipoColumn) first when
                // the cell may be empty.
                get { return (decimal)this[this.tabla.CodAnamnesisTipoColumn]; }
                set { this[this.tabla.CodAnamnesisTipoColumn] = value; }
            }

            public decimal CodUnidad
            {
                get { return (decimal)this[this.tabla.CodUnidadColumn]; }
                set { this[this.tabla.CodUnidadColumn] = value; }
            }

            public decimal CodMaestroEscala
            {
                get { return (decimal)this[this.tabla.CodMaestroEscalaColumn]; }
                set { this[this.tabla.CodMaestroEscalaColumn] = value; }
            }

            public string Anamnesis
            {
                get { return (string)this[this.tabla.AnamnesisColumn]; }
                set { this[this.tabla.AnamnesisColumn] = value; }
            }
        }
    }
}
