/*
 * Defines a DataSet with one typed table, EstadoSalud_TSS, of five columns: two decimal codes, a
 * DateTime Fecha, and two strings, Obs and RegistroMedico. The table constructor creates and
 * registers the columns in that order, and its overrides make every row it builds an
 * EstadoSalud_TSSRow. Each row caches its table and uses the table's column properties to read and
 * write cells through typed properties. Null check methods are offered for CodEscalaValores and
 * Obs only.
 */
using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado EstadoSaludDs de EstadoSaludBD, en su forma más simple: tablas, columnas y filas tipadas que usan sus llamadores.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EstadoSaludDs : DataSet
    {
        public EstadoSaludDs()
        {
            this.DataSetName = "EstadoSaludDs";
            // No DataSet property wraps this table, so callers find it in Tables under
            // EstadoSalud_TSS.
            this.Tables.Add(new EstadoSalud_TSSDataTable());
        }

        [Serializable]
        public partial class EstadoSalud_TSSDataTable : TypedTableBase<EstadoSalud_TSSRow>
        {
            private DataColumn columnaCodEmpleadoResponsable;
            private DataColumn columnaCodEscalaValores;
            private DataColumn columnaFecha;
            private DataColumn columnaObs;
            private DataColumn columnaRegistroMedico;

            public EstadoSalud_TSSDataTable()
            {
                this.TableName = "EstadoSalud_TSS";
                // Registration order sets the ordinals: CodEmpleadoResponsable 0, CodEscalaValores
                // 1, Fecha 2, Obs 3 and RegistroMedico 4.
                this.columnaCodEmpleadoResponsable = new DataColumn("CodEmpleadoResponsable", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleadoResponsable);
                this.columnaCodEscalaValores = new DataColumn("CodEscalaValores", typeof(decimal));
                this.Columns.Add(this.columnaCodEscalaValores);
                this.columnaFecha = new DataColumn("Fecha", typeof(DateTime));
                this.Columns.Add(this.columnaFecha);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
                this.columnaRegistroMedico = new DataColumn("RegistroMedico", typeof(string));
                this.Columns.Add(this.columnaRegistroMedico);
            }

            /// <summary>
            /// The base constructor restores the table from serialized data, and this constructor
            /// adds nothing further.
            /// </summary>
            protected EstadoSalud_TSSDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEmpleadoResponsableColumn
            {
                get { return this.columnaCodEmpleadoResponsable; }
            }

            public DataColumn CodEscalaValoresColumn
            {
                get { return this.columnaCodEscalaValores; }
            }

            public DataColumn FechaColumn
            {
                get { return this.columnaFecha; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            public DataColumn RegistroMedicoColumn
            {
                get { return this.columnaRegistroMedico; }
            }

            protected override DataTable CreateInstance()
            {
                return new EstadoSalud_TSSDataTable();
            }

            /// <summary>
            /// DataTable calls this for every row it creates, including rows from NewRow, which is
            /// what lets the row constructor below cast Table to this class.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EstadoSalud_TSSRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EstadoSalud_TSSRow);
            }
        }

        public partial class EstadoSalud_TSSRow : DataRow
        {
            private EstadoSalud_TSSDataTable tabla;

            internal EstadoSalud_TSSRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (EstadoSalud_TSSDataTable)this.Table;
            }

            public decimal CodEmpleadoResponsable
            {
                get { return (decimal)this[this.tabla.CodEmpleadoResponsableColumn]; }
                set { this[this.tabla.CodEmpleadoResponsableColumn] = value; }
            }

            public decimal CodEscalaValores
            {
                // Unboxing a DBNull cell to decimal throws, so for a row whose CodEscalaValores is
                // empty, IsCodEscalaValoresNull returns true and this getter must not be read.
                get { return (decimal)this[this.tabla.CodEscalaValoresColumn]; }
                set { this[this.tabla.CodEscalaValoresColumn] = value; }
            }

            public DateTime Fecha
            {
                // Fecha has no null check method, so reading it from a DBNull cell throws in the
                // cast.
                get { return (DateTime)this[this.tabla.FechaColumn]; }
                set { this[this.tabla.FechaColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public string RegistroMedico
            {
                get { return (string)this[this.tabla.RegistroMedicoColumn]; }
                set { this[this.tabla.RegistroMedicoColumn] = value; }
            }

            public bool IsCodEscalaValoresNull()
            {
                return this.IsNull(this.tabla.CodEscalaValoresColumn);
            }

            /// <summary>
            /// Checks the cell for DBNull only; a cell set to an empty string is not null, so this
            /// returns false for it.
            /// </summary>
            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }
        }
    }
}
