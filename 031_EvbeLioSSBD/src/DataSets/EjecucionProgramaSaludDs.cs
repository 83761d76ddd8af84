/*
 * Defines a DataSet with one table of health program executions, nine typed columns and a row
 * class that reads and writes them through cached column objects. Construction runs top down. The
 * DataSet adds the table, the table creates and stores each column, and each row keeps a typed
 * reference to its table. Codes are decimal, the start and end dates are DateTime, and the
 * remaining fields are string. The row class has no Is...Null methods, so a caller reading a cell
 * that may be DBNull must first test it with DataRow.IsNull and the matching column property, or
 * the getter's cast throws.
 */
using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado EjecucionProgramaSaludDs de EjecucionProgramaSaludBD, en su forma más simple: tablas, columnas y filas tipadas que usan sus llamadores.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EjecucionProgramaSaludDs : DataSet
    {
        /// <summary>
        /// The single table is present from construction and can be found by the name
        /// "EjecucionProgramaSalud_TSS".
        /// </summary>
        public EjecucionProgramaSaludDs()
        {
            this.DataSetName = "EjecucionProgramaSaludDs";
            this.Tables.Add(new EjecucionProgramaSalud_TSSDataTable());
        }

        [Serializable]
        public partial class EjecucionProgramaSalud_TSSDataTable : TypedTableBase<EjecucionProgramaSalud_TSSRow>
        {
            /// <summary>
            /// Each field is set once by the constructor and exposed through its ...Column
            /// property, for the row class and for callers that index cells by column.
            /// </summary>
            private DataColumn columnaCodEmpleadoResponsable;
            private DataColumn columnaCodEntidadProgramaSalud;
            private DataColumn columnaFechaFin;
            private DataColumn columnaFechaIni;
            private DataColumn columnaObs;
            private DataColumn columnaParticipanAfiliados;
            private DataColumn columnaParticipanBeneficiarios;
            private DataColumn columnaParticipanNoAfiliados;
            private DataColumn columnaTipoEntidad;

            public EjecucionProgramaSalud_TSSDataTable()
            {
                // The order of Add calls fixes the ordinals: CodEmpleadoResponsable is 0, FechaFin
                // is 2 and comes before FechaIni at 3, and TipoEntidad is 8, matching the order of
                // values in a row's ItemArray.
                this.TableName = "EjecucionProgramaSalud_TSS";
                // These columns keep the defaults, so they allow DBNull and start as DBNull in a
                // new row.
                this.columnaCodEmpleadoResponsable = new DataColumn("CodEmpleadoResponsable", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleadoResponsable);
                this.columnaCodEntidadProgramaSalud = new DataColumn("CodEntidadProgramaSalud", typeof(decimal));
                this.Columns.Add(this.columnaCodEntidadProgramaSalud);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
                this.columnaParticipanAfiliados = new DataColumn("ParticipanAfiliados", typeof(string));
                this.Columns.Add(this.columnaParticipanAfiliados);
                this.columnaParticipanBeneficiarios = new DataColumn("ParticipanBeneficiarios", typeof(string));
                this.Columns.Add(this.columnaParticipanBeneficiarios);
                this.columnaParticipanNoAfiliados = new DataColumn("ParticipanNoAfiliados", typeof(string));
                this.Columns.Add(this.columnaParticipanNoAfiliados);
                this.columnaTipoEntidad = new DataColumn("TipoEntidad", typeof(string));
                this.Columns.Add(this.columnaTipoEntidad);
            }

            /// <summary>
            /// Hands deserialization to the base constructor, which restores the table from the
            /// serialized data.
            /// </summary>
            protected EjecucionProgramaSalud_TSSDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEmpleadoResponsableColumn
            {
                get { return this.columnaCodEmpleadoResponsable; }
            }

            public DataColumn CodEntidadProgramaSaludColumn
            {
                get { return this.columnaCodEntidadProgramaSalud; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            public DataColumn ParticipanAfiliadosColumn
            {
                get { return this.columnaParticipanAfiliados; }
            }

            public DataColumn ParticipanBeneficiariosColumn
            {
                get { return this.columnaParticipanBeneficiarios; }
            }

            public DataColumn ParticipanNoAfiliadosColumn
            {
                get { return this.columnaParticipanNoAfiliados; }
            }

            public DataColumn TipoEntidadColumn
            {
                get { return this.columnaTipoEntidad; }
            }

            /// <summary>
            /// Lets Clone and Copy produce this typed table rather than a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new EjecucionProgramaSalud_TSSDataTable();
            }

            /// <summary>
            /// NewRow reaches this, so every row here is an EjecucionProgramaSalud_TSSRow, which
            /// the cast in the row constructor relies on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EjecucionProgramaSalud_TSSRow(builder);
            }

            /// <summary>
            /// Names the row class for the base table when it builds row arrays.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(EjecucionProgramaSalud_TSSRow);
            }
        }

        public partial class EjecucionProgramaSalud_TSSRow : DataRow
        {
            /// <summary>
            /// Typed owner cached at construction so the properties below index by column object.
            /// </summary>
            private EjecucionProgramaSalud_TSSDataTable tabla;

            /// <summary>
            /// The constructor is internal, so only the table's row-building path creates rows.
            /// </summary>
            internal EjecucionProgramaSalud_TSSRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (EjecucionProgramaSalud_TSSDataTable)this.Table;
            }

            public decimal CodEmpleadoResponsable
            {
                // Unboxing a DBNull cell throws InvalidCastException;
                // row.IsNull(table.CodEmpleadoResponsableColumn) checks the cell first.
                get { return (decimal)this[this.tabla.CodEmpleadoResponsableColumn]; }
                set { this[this.tabla.CodEmpleadoResponsableColumn] = value; }
            }

            public decimal CodEntidadProgramaSalud
            {
                get { return (decimal)this[this.tabla.CodEntidadProgramaSaludColumn]; }
                set { this[this.tabla.CodEntidadProgramaSaludColumn] = value; }
            }

            public DateTime FechaFin
            {
                // Reads and writes the cell as DateTime; nothing in this class compares FechaFin
                // with FechaIni.
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public string ParticipanAfiliados
            {
                // The Participan columns are stored as text, so whatever value they hold is passed
                // through unchanged; a DBNull cell throws on this cast just as the numeric ones
                // do.
                get { return (string)this[this.tabla.ParticipanAfiliadosColumn]; }
                set { this[this.tabla.ParticipanAfiliadosColumn] = value; }
            }

            public string ParticipanBeneficiarios
            {
                get { return (string)this[this.tabla.ParticipanBeneficiariosColumn]; }
                set { this[this.tabla.ParticipanBeneficiariosColumn] = value; }
            }

            public string ParticipanNoAfiliados
            {
                get { return (string)this[this.tabla.ParticipanNoAfiliadosColumn]; }
                set { this[this.tabla.ParticipanNoAfiliadosColumn] = value; }
            }

            public string TipoEntidad
            {
                // Last column, at ordinal 8; the same cast rule as the other getters applies.
                get { return (string)this[this.tabla.TipoEntidadColumn]; }
                set { this[this.tabla.TipoEntidadColumn] = value; }
            }
        }
    }
}
