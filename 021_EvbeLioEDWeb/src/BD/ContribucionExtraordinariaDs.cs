/*
 * Defines a DataSet holding one table, ContribucionExtraordinaria_TED, whose seven columns carry
 * the names and types of the columns ContribucionExtraordinariaBD selects. The table keeps each
 * DataColumn in a field, and its row class reads and writes values through those fields with
 * direct casts. The overrides make the table create its own row class and clone into its own type,
 * so any row taken from this table can be cast to ContribucionExtraordinaria_TEDRow.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado ContribucionExtraordinariaDs de ContribucionExtraordinariaBD, en su forma mas simple: la tabla ContribucionExtraordinaria_TED con las columnas y la fila tipada que leen sus
    /// pantallas; Motor.CargarDatos la llena.
    /// </summary>
    [Serializable]
    public partial class ContribucionExtraordinariaDs : DataSet
    {
        /// <summary>
        /// The same instance is added to Tables, so a lookup by name, as
        /// ContribucionExtraordinariaBD.DataSource does, reaches this typed table.
        /// </summary>
        private ContribucionExtraordinaria_TEDDataTable tablaContribucionExtraordinaria_TED;

        public ContribucionExtraordinariaDs()
        {
            // DataSetName sets the name used when the set is written as XML.
            this.DataSetName = "ContribucionExtraordinariaDs";
            this.tablaContribucionExtraordinaria_TED = new ContribucionExtraordinaria_TEDDataTable();
            this.Tables.Add(this.tablaContribucionExtraordinaria_TED);
        }

        public ContribucionExtraordinaria_TEDDataTable ContribucionExtraordinaria_TED
        {
            get { return this.tablaContribucionExtraordinaria_TED; }
        }

        [Serializable]
        public partial class ContribucionExtraordinaria_TEDDataTable : TypedTableBase<ContribucionExtraordinaria_TEDRow>
        {
            /// <summary>
            /// Columns are kept as fields so the row accessors index by DataColumn and do not look
            /// names up on each access.
            /// </summary>
            private DataColumn columnaCodEvaluacion;
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaSecuencia;
            private DataColumn columnaContribucionExtraordinaria;
            private DataColumn columnaEvidencia;
            private DataColumn columnaPuntaje;
            private DataColumn columnaValorMaximo;

            public ContribucionExtraordinaria_TEDDataTable()
            {
                // Names must match the select columns in ContribucionExtraordinariaBD. The codes,
                // Secuencia, Puntaje and ValorMaximo are decimal, and the two texts are string. No
                // primary key is declared, so the table accepts rows with repeated key values.
                this.TableName = "ContribucionExtraordinaria_TED";
                this.columnaCodEvaluacion = new DataColumn("CodEvaluacion", typeof(decimal));
                this.Columns.Add(this.columnaCodEvaluacion);
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaSecuencia = new DataColumn("Secuencia", typeof(decimal));
                this.Columns.Add(this.columnaSecuencia);
                this.columnaContribucionExtraordinaria = new DataColumn("ContribucionExtraordinaria", typeof(string));
                this.Columns.Add(this.columnaContribucionExtraordinaria);
                this.columnaEvidencia = new DataColumn("Evidencia", typeof(string));
                this.Columns.Add(this.columnaEvidencia);
                this.columnaPuntaje = new DataColumn("Puntaje", typeof(decimal));
                this.Columns.Add(this.columnaPuntaje);
                this.columnaValorMaximo = new DataColumn("ValorMaximo", typeof(decimal));
                this.Columns.Add(this.columnaValorMaximo);
            }

            protected ContribucionExtraordinaria_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEvaluacionColumn
            {
                get { return this.columnaCodEvaluacion; }
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn SecuenciaColumn
            {
                get { return this.columnaSecuencia; }
            }

            public DataColumn ContribucionExtraordinariaColumn
            {
                get { return this.columnaContribucionExtraordinaria; }
            }

            public DataColumn EvidenciaColumn
            {
                get { return this.columnaEvidencia; }
            }

            public DataColumn PuntajeColumn
            {
                get { return this.columnaPuntaje; }
            }

            public DataColumn ValorMaximoColumn
            {
                get { return this.columnaValorMaximo; }
            }

            /// <summary>
            /// DataTable.Clone and Copy call this, so copies stay
            /// ContribucionExtraordinaria_TEDDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ContribucionExtraordinaria_TEDDataTable();
            }

            /// <summary>
            /// NewRow and loads build rows here, which is why each row can be cast to
            /// ContribucionExtraordinaria_TEDRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ContribucionExtraordinaria_TEDRow(builder);
            }

            /// <summary>
            /// Tells the base DataTable which row type to use when it creates row arrays.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(ContribucionExtraordinaria_TEDRow);
            }
        }

        public partial class ContribucionExtraordinaria_TEDRow : DataRow
        {
            /// <summary>
            /// The owning table is cast once at construction, so each property reaches its
            /// DataColumn fields.
            /// </summary>
            private ContribucionExtraordinaria_TEDDataTable tabla;

            /// <summary>
            /// Internal, so rows come only from the table's NewRowFromBuilder and not from outside
            /// this assembly.
            /// </summary>
            internal ContribucionExtraordinaria_TEDRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (ContribucionExtraordinaria_TEDDataTable)this.Table;
            }

            public decimal CodEvaluacion
            {
                // Direct cast: a DBNull value throws InvalidCastException, so check
                // IsNull(CodEvaluacionColumn) first on a row that may hold nulls.
                get { return (decimal)this[this.tabla.CodEvaluacionColumn]; }
                set { this[this.tabla.CodEvaluacionColumn] = value; }
            }

            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal Secuencia
            {
                get { return (decimal)this[this.tabla.SecuenciaColumn]; }
                set { this[this.tabla.SecuenciaColumn] = value; }
            }

            public string ContribucionExtraordinaria
            {
                // Casting DBNull to string also throws InvalidCastException, so check a text that
                // may be null with IsNull before reading it.
                get { return (string)this[this.tabla.ContribucionExtraordinariaColumn]; }
                set { this[this.tabla.ContribucionExtraordinariaColumn] = value; }
            }

            public string Evidencia
            {
                // Same null rule as ContribucionExtraordinaria.
                get { return (string)this[this.tabla.EvidenciaColumn]; }
                set { this[this.tabla.EvidenciaColumn] = value; }
            }

            public decimal Puntaje
            {
                // Any decimal is accepted; nothing in this class keeps Puntaje at or below
                // ValorMaximo.
                get { return (decimal)this[this.tabla.PuntajeColumn]; }
                set { this[this.tabla.PuntajeColumn] = value; }
            }

            public decimal ValorMaximo
            {
                get { return (decimal)this[this.tabla.ValorMaximoColumn]; }
                set { this[this.tabla.ValorMaximoColumn] = value; }
            }

        }
    }
}
