/*
 * Holds commitment records for an employee evaluation in one typed table named filtro. Codes,
 * score and rating are decimal, the commitment, criteria and goal texts are strings, and the goal
 * date is a DateTime. The DataSet constructor creates the table and adds it to Tables, and the
 * table defines its nine columns in a fixed order. Through NewRowFromBuilder the table makes each
 * row a filtroRow, which caches its table and reads or writes cells through that table's column
 * properties, casting each value to the column's type. A row is created with NewfiltroRow, filled
 * in, then attached with AddfiltroRow.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionEmpleadoCompromisoFiltroDs de EvalEmpleadoCompromisoBD, en su forma mas simple: tablas, columnas y filas tipadas;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionEmpleadoCompromisoFiltroDs : DataSet
    {
        /// <summary>
        /// Set once in the constructor and never replaced, so the filtro property always returns
        /// this same instance.
        /// </summary>
        private filtroDataTable tablafiltro;

        public EvaluacionEmpleadoCompromisoFiltroDs()
        {
            this.DataSetName = "EvaluacionEmpleadoCompromisoFiltroDs";
            this.tablafiltro = new filtroDataTable();
            this.Tables.Add(this.tablafiltro);
        }

        /// <summary>
        /// The property name matches the table name "filtro" given in the table constructor.
        /// </summary>
        public filtroDataTable filtro
        {
            get { return this.tablafiltro; }
        }

        [Serializable]
        public partial class filtroDataTable : TypedTableBase<filtroRow>
        {
            private DataColumn columnaCALIFICACION;
            private DataColumn columnaCODATRIBUTO;
            private DataColumn columnaCODCOMPROMISOTIPO;
            private DataColumn columnaCODEMPLEADO;
            private DataColumn columnaCOMPROMISO;
            private DataColumn columnaCRITERIOS;
            private DataColumn columnaFECHAMETA;
            private DataColumn columnaMETA;
            private DataColumn columnaPUNTAJE;

            public filtroDataTable()
            {
                // The order in which columns are added below is their ordinal order: reading by
                // index, 0 is CALIFICACION and 8 is PUNTAJE.
                this.TableName = "filtro";
                this.columnaCALIFICACION = new DataColumn("CALIFICACION", typeof(decimal));
                this.Columns.Add(this.columnaCALIFICACION);
                this.columnaCODATRIBUTO = new DataColumn("CODATRIBUTO", typeof(decimal));
                this.Columns.Add(this.columnaCODATRIBUTO);
                this.columnaCODCOMPROMISOTIPO = new DataColumn("CODCOMPROMISOTIPO", typeof(decimal));
                this.Columns.Add(this.columnaCODCOMPROMISOTIPO);
                this.columnaCODEMPLEADO = new DataColumn("CODEMPLEADO", typeof(decimal));
                this.Columns.Add(this.columnaCODEMPLEADO);
                this.columnaCOMPROMISO = new DataColumn("COMPROMISO", typeof(string));
                this.Columns.Add(this.columnaCOMPROMISO);
                this.columnaCRITERIOS = new DataColumn("CRITERIOS", typeof(string));
                this.Columns.Add(this.columnaCRITERIOS);
                // FECHAMETA is the only date column; assigning a value that can't be converted to
                // DateTime throws.
                this.columnaFECHAMETA = new DataColumn("FECHAMETA", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAMETA);
                this.columnaMETA = new DataColumn("META", typeof(string));
                this.Columns.Add(this.columnaMETA);
                this.columnaPUNTAJE = new DataColumn("PUNTAJE", typeof(decimal));
                this.Columns.Add(this.columnaPUNTAJE);
            }

            /// <summary>
            /// Deserialization constructor; it leaves rebuilding of the table's contents to the
            /// base class.
            /// </summary>
            protected filtroDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CALIFICACIONColumn
            {
                get { return this.columnaCALIFICACION; }
            }

            public DataColumn CODATRIBUTOColumn
            {
                get { return this.columnaCODATRIBUTO; }
            }

            public DataColumn CODCOMPROMISOTIPOColumn
            {
                get { return this.columnaCODCOMPROMISOTIPO; }
            }

            public DataColumn CODEMPLEADOColumn
            {
                get { return this.columnaCODEMPLEADO; }
            }

            public DataColumn COMPROMISOColumn
            {
                get { return this.columnaCOMPROMISO; }
            }

            public DataColumn CRITERIOSColumn
            {
                get { return this.columnaCRITERIOS; }
            }

            public DataColumn FECHAMETAColumn
            {
                get { return this.columnaFECHAMETA; }
            }

            public DataColumn METAColumn
            {
                get { return this.columnaMETA; }
            }

            public DataColumn PUNTAJEColumn
            {
                get { return this.columnaPUNTAJE; }
            }

            /// <summary>
            /// Number of rows, including rows marked deleted until changes are accepted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at that position; positions follow the order of Rows, so 0 is the
            /// first row added.
            /// </summary>
            public filtroRow this[int index]
            {
                get { return (filtroRow)this.Rows[index]; }
            }

            public filtroRow NewfiltroRow()
            {
                return (filtroRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws ArgumentException for a row that already belongs to a table, so each
            /// row from NewfiltroRow can be added only once.
            /// </summary>
            public void AddfiltroRow(filtroRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Used by Clone and Copy so that a copied DataSet keeps filtroDataTable as its table
            /// type.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new filtroDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new filtroRow(builder);
            }

            /// <summary>
            /// Tells the base class which row type to use when it builds arrays of rows, so those
            /// arrays hold filtroRow.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(filtroRow);
            }
        }

        public partial class filtroRow : DataRow
        {
            private filtroDataTable tabla;

            internal filtroRow(DataRowBuilder rb) : base(rb)
            {
                // The cast holds because filtroRow is only created by NewRowFromBuilder of
                // filtroDataTable.
                this.tabla = (filtroDataTable)this.Table;
            }

            /// <summary>
            /// None of the nine properties checks for DBNull, so reading a column that was never
            /// assigned, as on a fresh row, throws InvalidCastException.
            /// </summary>
            public decimal CALIFICACION
            {
                get { return (decimal)this[this.tabla.CALIFICACIONColumn]; }
                set { this[this.tabla.CALIFICACIONColumn] = value; }
            }

            public decimal CODATRIBUTO
            {
                get { return (decimal)this[this.tabla.CODATRIBUTOColumn]; }
                set { this[this.tabla.CODATRIBUTOColumn] = value; }
            }

            public decimal CODCOMPROMISOTIPO
            {
                get { return (decimal)this[this.tabla.CODCOMPROMISOTIPOColumn]; }
                set { this[this.tabla.CODCOMPROMISOTIPOColumn] = value; }
            }

            public decimal CODEMPLEADO
            {
                get { return (decimal)this[this.tabla.CODEMPLEADOColumn]; }
                set { this[this.tabla.CODEMPLEADOColumn] = value; }
            }

            /// <summary>
            /// The string cast of a DBNull cell throws too, so string columns are no exception: an
            /// unset COMPROMISO throws on read rather than returning null.
            /// </summary>
            public string COMPROMISO
            {
                get { return (string)this[this.tabla.COMPROMISOColumn]; }
                set { this[this.tabla.COMPROMISOColumn] = value; }
            }

            public string CRITERIOS
            {
                get { return (string)this[this.tabla.CRITERIOSColumn]; }
                set { this[this.tabla.CRITERIOSColumn] = value; }
            }

            public DateTime FECHAMETA
            {
                get { return (DateTime)this[this.tabla.FECHAMETAColumn]; }
                set { this[this.tabla.FECHAMETAColumn] = value; }
            }

            public string META
            {
                get { return (string)this[this.tabla.METAColumn]; }
                set { this[this.tabla.METAColumn] = value; }
            }

            public decimal PUNTAJE
            {
                get { return (decimal)this[this.tabla.PUNTAJEColumn]; }
                set { this[this.tabla.PUNTAJEColumn] = value; }
            }

        }
    }
}
