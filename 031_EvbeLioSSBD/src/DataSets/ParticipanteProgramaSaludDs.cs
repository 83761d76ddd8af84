/*
 * Defines a DataSet holding one typed table, ParticipanteProgramaSalud_TSS, with string columns
 * Asiste, Nombre and Relacion and decimal columns CodEmpleado and CodTipoDocumento, plus a row
 * class with a typed property for each column. The table constructor creates the columns, and its
 * overrides make the table produce ParticipanteProgramaSalud_TSSRow instances. Each row looks up
 * its cells through the column objects of the table that built it. The row class offers no null
 * checks, so every getter expects a value in its cell.
 */
using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado ParticipanteProgramaSaludDs de ParticipanteProgramaSaludBD, en su forma más simple: tablas, columnas y filas tipadas que usan sus llamadores.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class ParticipanteProgramaSaludDs : DataSet
    {
        public ParticipanteProgramaSaludDs()
        {
            this.DataSetName = "ParticipanteProgramaSaludDs";
            // Callers reach this table through Tables by its name, since the DataSet has no
            // property for it.
            this.Tables.Add(new ParticipanteProgramaSalud_TSSDataTable());
        }

        [Serializable]
        public partial class ParticipanteProgramaSalud_TSSDataTable : TypedTableBase<ParticipanteProgramaSalud_TSSRow>
        {
            private DataColumn columnaAsiste;
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaCodTipoDocumento;
            private DataColumn columnaNombre;
            private DataColumn columnaRelacion;

            public ParticipanteProgramaSalud_TSSDataTable()
            {
                this.TableName = "ParticipanteProgramaSalud_TSS";
                // Columns are added in the order Asiste, CodEmpleado, CodTipoDocumento, Nombre,
                // Relacion, which fixes their ordinals from 0 to 4.
                this.columnaAsiste = new DataColumn("Asiste", typeof(string));
                this.Columns.Add(this.columnaAsiste);
                // CodEmpleado and CodTipoDocumento are typed decimal, so their cells hold decimal
                // values and the row getters unbox them as decimal.
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaCodTipoDocumento = new DataColumn("CodTipoDocumento", typeof(decimal));
                this.Columns.Add(this.columnaCodTipoDocumento);
                this.columnaNombre = new DataColumn("Nombre", typeof(string));
                this.Columns.Add(this.columnaNombre);
                this.columnaRelacion = new DataColumn("Relacion", typeof(string));
                this.Columns.Add(this.columnaRelacion);
            }

            protected ParticipanteProgramaSalud_TSSDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn AsisteColumn
            {
                get { return this.columnaAsiste; }
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn CodTipoDocumentoColumn
            {
                get { return this.columnaCodTipoDocumento; }
            }

            public DataColumn NombreColumn
            {
                get { return this.columnaNombre; }
            }

            public DataColumn RelacionColumn
            {
                get { return this.columnaRelacion; }
            }

            /// <summary>
            /// DataTable calls this to get a new empty table of this class, such as when cloning,
            /// so the copy also builds typed rows.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ParticipanteProgramaSalud_TSSDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ParticipanteProgramaSalud_TSSRow(builder);
            }

            /// <summary>
            /// Tells DataTable which row class this table holds.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(ParticipanteProgramaSalud_TSSRow);
            }
        }

        public partial class ParticipanteProgramaSalud_TSSRow : DataRow
        {
            private ParticipanteProgramaSalud_TSSDataTable tabla;

            internal ParticipanteProgramaSalud_TSSRow(DataRowBuilder rb) : base(rb)
            {
                // Casting the table once here lets every property reach its column without
                // repeating the cast.
                this.tabla = (ParticipanteProgramaSalud_TSSDataTable)this.Table;
            }

            public string Asiste
            {
                get { return (string)this[this.tabla.AsisteColumn]; }
                set { this[this.tabla.AsisteColumn] = value; }
            }

            public decimal CodEmpleado
            {
                // For a row whose CodEmpleado cell is DBNull, the unboxing cast throws; since
                // there is no IsCodEmpleadoNull method, callers can check with IsNull on
                // CodEmpleadoColumn.
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal CodTipoDocumento
            {
                get { return (decimal)this[this.tabla.CodTipoDocumentoColumn]; }
                set { this[this.tabla.CodTipoDocumentoColumn] = value; }
            }

            public string Nombre
            {
                get { return (string)this[this.tabla.NombreColumn]; }
                set { this[this.tabla.NombreColumn] = value; }
            }

            public string Relacion
            {
                get { return (string)this[this.tabla.RelacionColumn]; }
                set { this[this.tabla.RelacionColumn] = value; }
            }
        }
    }
}
