/*
 * Defines one typed table, EvalEmpleadoEvidencia, with six fixed columns: four decimal codes, the
 * string EVIDENCIA and the DateTime FECHAINCLUSION. The DataSet constructor creates the table and
 * exposes that same instance through its property. Rows are created with
 * NewEvalEmpleadoEvidenciaRow, filled through the typed properties and then added with
 * AddEvalEmpleadoEvidenciaRow. Each row caches its typed table and indexes values by the
 * DataColumn fields the table keeps. No column has IsNull or SetNull helpers, so null checks go
 * through the row's own IsNull.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvalEmpleadoEvidencia2Ds de EvalEmpleadoEvidencia, en su forma mas simple: tablas, columnas y filas tipadas;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvalEmpleadoEvidencia2Ds : DataSet
    {
        private EvalEmpleadoEvidenciaDataTable tablaEvalEmpleadoEvidencia;

        public EvalEmpleadoEvidencia2Ds()
        {
            this.DataSetName = "EvalEmpleadoEvidencia2Ds";
            this.tablaEvalEmpleadoEvidencia = new EvalEmpleadoEvidenciaDataTable();
            this.Tables.Add(this.tablaEvalEmpleadoEvidencia);
        }

        public EvalEmpleadoEvidenciaDataTable EvalEmpleadoEvidencia
        {
            get { return this.tablaEvalEmpleadoEvidencia; }
        }

        [Serializable]
        public partial class EvalEmpleadoEvidenciaDataTable : TypedTableBase<EvalEmpleadoEvidenciaRow>
        {
            /// <summary>
            /// These DataColumn references are kept so the row accessors can index directly, with
            /// no name lookup.
            /// </summary>
            private DataColumn columnaCODEMPLEADO;
            private DataColumn columnaCODEVALUACION;
            private DataColumn columnaCODEVIDENCIAAPORTA;
            private DataColumn columnaCODEVIDENCIATIPO;
            private DataColumn columnaEVIDENCIA;
            private DataColumn columnaFECHAINCLUSION;

            public EvalEmpleadoEvidenciaDataTable()
            {
                this.TableName = "EvalEmpleadoEvidencia";
                // The ordinals follow the order of the Columns.Add calls, from CODEMPLEADO at 0 to
                // FECHAINCLUSION at 5.
                this.columnaCODEMPLEADO = new DataColumn("CODEMPLEADO", typeof(decimal));
                this.Columns.Add(this.columnaCODEMPLEADO);
                this.columnaCODEVALUACION = new DataColumn("CODEVALUACION", typeof(decimal));
                this.Columns.Add(this.columnaCODEVALUACION);
                this.columnaCODEVIDENCIAAPORTA = new DataColumn("CODEVIDENCIAAPORTA", typeof(decimal));
                this.Columns.Add(this.columnaCODEVIDENCIAAPORTA);
                this.columnaCODEVIDENCIATIPO = new DataColumn("CODEVIDENCIATIPO", typeof(decimal));
                this.Columns.Add(this.columnaCODEVIDENCIATIPO);
                this.columnaEVIDENCIA = new DataColumn("EVIDENCIA", typeof(string));
                this.Columns.Add(this.columnaEVIDENCIA);
                this.columnaFECHAINCLUSION = new DataColumn("FECHAINCLUSION", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAINCLUSION);
            }

            /// <summary>
            /// This constructor is used when the table is rebuilt from serialized state. The base
            /// constructor restores the schema and rows, and this body adds nothing.
            /// </summary>
            protected EvalEmpleadoEvidenciaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CODEMPLEADOColumn
            {
                get { return this.columnaCODEMPLEADO; }
            }

            public DataColumn CODEVALUACIONColumn
            {
                get { return this.columnaCODEVALUACION; }
            }

            public DataColumn CODEVIDENCIAAPORTAColumn
            {
                get { return this.columnaCODEVIDENCIAAPORTA; }
            }

            public DataColumn CODEVIDENCIATIPOColumn
            {
                get { return this.columnaCODEVIDENCIATIPO; }
            }

            public DataColumn EVIDENCIAColumn
            {
                get { return this.columnaEVIDENCIA; }
            }

            public DataColumn FECHAINCLUSIONColumn
            {
                get { return this.columnaFECHAINCLUSION; }
            }

            /// <summary>
            /// This counts only the rows that have been added. A row returned by
            /// NewEvalEmpleadoEvidenciaRow is not counted until AddEvalEmpleadoEvidenciaRow is
            /// called.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Indexes outside 0 to Count - 1 throw from the underlying row collection.
            /// </summary>
            public EvalEmpleadoEvidenciaRow this[int index]
            {
                get { return (EvalEmpleadoEvidenciaRow)this.Rows[index]; }
            }

            /// <summary>
            /// The row starts with all six values set to DBNull and stays detached until it is
            /// added.
            /// </summary>
            public EvalEmpleadoEvidenciaRow NewEvalEmpleadoEvidenciaRow()
            {
                return (EvalEmpleadoEvidenciaRow)this.NewRow();
            }

            /// <summary>
            /// Adding a row that is already in this table or in another one makes Rows.Add throw
            /// ArgumentException.
            /// </summary>
            public void AddEvalEmpleadoEvidenciaRow(EvalEmpleadoEvidenciaRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this method, so the copies keep the typed table class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new EvalEmpleadoEvidenciaDataTable();
            }

            /// <summary>
            /// Without this override, NewRow would produce a plain DataRow and the cast in
            /// NewEvalEmpleadoEvidenciaRow would throw.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EvalEmpleadoEvidenciaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EvalEmpleadoEvidenciaRow);
            }
        }

        public partial class EvalEmpleadoEvidenciaRow : DataRow
        {
            private EvalEmpleadoEvidenciaDataTable tabla;

            /// <summary>
            /// The cached table reference stays valid for the row's lifetime, because a row is
            /// never moved to a different table.
            /// </summary>
            internal EvalEmpleadoEvidenciaRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (EvalEmpleadoEvidenciaDataTable)this.Table;
            }

            /// <summary>
            /// Each getter in this row unboxes the stored value directly, so it throws
            /// InvalidCastException on DBNull. Test with IsNull(table.CODEMPLEADOColumn) or the
            /// matching column before reading.
            /// </summary>
            public decimal CODEMPLEADO
            {
                get { return (decimal)this[this.tabla.CODEMPLEADOColumn]; }
                set { this[this.tabla.CODEMPLEADOColumn] = value; }
            }

            public decimal CODEVALUACION
            {
                get { return (decimal)this[this.tabla.CODEVALUACIONColumn]; }
                set { this[this.tabla.CODEVALUACIONColumn] = value; }
            }

            public decimal CODEVIDENCIAAPORTA
            {
                get { return (decimal)this[this.tabla.CODEVIDENCIAAPORTAColumn]; }
                set { this[this.tabla.CODEVIDENCIAAPORTAColumn] = value; }
            }

            public decimal CODEVIDENCIATIPO
            {
                get { return (decimal)this[this.tabla.CODEVIDENCIATIPOColumn]; }
                set { this[this.tabla.CODEVIDENCIATIPOColumn] = value; }
            }

            /// <summary>
            /// Even though EVIDENCIA is a string, a DBNull value still makes this cast throw rather
            /// than return null.
            /// </summary>
            public string EVIDENCIA
            {
                get { return (string)this[this.tabla.EVIDENCIAColumn]; }
                set { this[this.tabla.EVIDENCIAColumn] = value; }
            }

            /// <summary>
            /// FECHAINCLUSION holds a DateTime value; nothing here sets a default, so a new row has
            /// no inclusion date until one is assigned.
            /// </summary>
            public DateTime FECHAINCLUSION
            {
                get { return (DateTime)this[this.tabla.FECHAINCLUSIONColumn]; }
                set { this[this.tabla.FECHAINCLUSIONColumn] = value; }
            }

        }
    }
}
