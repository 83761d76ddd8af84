/*
 * Defines a DataSet holding one typed table, ProgramaSalud_TSS, with four string columns, Estado,
 * Modalidad, Obs and ProgramaSalud, and a row class exposing them as properties. The DataSet
 * constructor adds the table, and the table constructor registers the columns. The table's
 * overrides make every row it builds a ProgramaSalud_TSSRow, which finds its columns through the
 * table. Obs is the only column with a null check method.
 */
using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado ProgramaSaludDs de ProgramaSaludBD, en su forma más simple: tablas, columnas y filas tipadas que usan sus llamadores.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class ProgramaSaludDs : DataSet
    {
        public ProgramaSaludDs()
        {
            this.DataSetName = "ProgramaSaludDs";
            // The table is held only in Tables, where it is found by the name ProgramaSalud_TSS.
            this.Tables.Add(new ProgramaSalud_TSSDataTable());
        }

        [Serializable]
        public partial class ProgramaSalud_TSSDataTable : TypedTableBase<ProgramaSalud_TSSRow>
        {
            private DataColumn columnaEstado;
            private DataColumn columnaModalidad;
            private DataColumn columnaObs;
            private DataColumn columnaProgramaSalud;

            public ProgramaSalud_TSSDataTable()
            {
                this.TableName = "ProgramaSalud_TSS";
                // The order of adding fixes the ordinals: Estado 0, Modalidad 1, Obs 2 and
                // ProgramaSalud 3.
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                this.columnaModalidad = new DataColumn("Modalidad", typeof(string));
                this.Columns.Add(this.columnaModalidad);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
                this.columnaProgramaSalud = new DataColumn("ProgramaSalud", typeof(string));
                this.Columns.Add(this.columnaProgramaSalud);
            }

            protected ProgramaSalud_TSSDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn ModalidadColumn
            {
                get { return this.columnaModalidad; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            public DataColumn ProgramaSaludColumn
            {
                get { return this.columnaProgramaSalud; }
            }

            protected override DataTable CreateInstance()
            {
                return new ProgramaSalud_TSSDataTable();
            }

            /// <summary>
            /// Because DataTable builds its rows through this method, the cast in the row
            /// constructor finds a ProgramaSalud_TSSDataTable.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ProgramaSalud_TSSRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ProgramaSalud_TSSRow);
            }
        }

        public partial class ProgramaSalud_TSSRow : DataRow
        {
            private ProgramaSalud_TSSDataTable tabla;

            internal ProgramaSalud_TSSRow(DataRowBuilder rb) : base(rb)
            {
                // The table is kept so the properties can pass column objects, rather than names,
                // to the indexer.
                this.tabla = (ProgramaSalud_TSSDataTable)this.Table;
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public string Modalidad
            {
                get { return (string)this[this.tabla.ModalidadColumn]; }
                set { this[this.tabla.ModalidadColumn] = value; }
            }

            public string Obs
            {
                // The cast to string throws on a DBNull cell, so check IsObsNull before reading
                // Obs; Estado, Modalidad and ProgramaSalud have no such check.
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public string ProgramaSalud
            {
                get { return (string)this[this.tabla.ProgramaSaludColumn]; }
                set { this[this.tabla.ProgramaSaludColumn] = value; }
            }

            /// <summary>
            /// Returns true only for a DBNull cell; an empty string counts as a value.
            /// </summary>
            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }
        }
    }
}
