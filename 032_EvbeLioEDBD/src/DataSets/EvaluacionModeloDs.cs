/*
 * Holds rows of seven text fields, a model code with its description and the codes it is linked
 * to, in a single typed table inside a DataSet. The DataSet constructor builds the table, which
 * creates each column and keeps a field for it, and the typed rows read and write through those
 * fields. Rows are reached through Rows or by enumerating the table, which as a TypedTableBase
 * yields EvaluacionModelo_TEDRow objects.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionModeloDs de EvaluacionModeloBD, en su forma mas simple: la tabla EvaluacionModelo_TED
    /// (modelo de evaluacion por clase, tipo, cargo y nivel del cargo) con la fila tipada que leen ModeloEvaluacionUC y
    /// EvaluacionModeloAtributoUC; Motor.CargarDatos la llena.
    /// </summary>
    [Serializable]
    public partial class EvaluacionModeloDs : DataSet
    {
        /// <summary>
        /// The one table instance, added to Tables in the constructor and returned as is by
        /// EvaluacionModelo_TED.
        /// </summary>
        private EvaluacionModelo_TEDDataTable tablaEvaluacionModelo_TED;

        public EvaluacionModeloDs()
        {
            this.DataSetName = "EvaluacionModeloDs";
            this.tablaEvaluacionModelo_TED = new EvaluacionModelo_TEDDataTable();
            // Once added, the table can also be found by name as Tables["EvaluacionModelo_TED"].
            this.Tables.Add(this.tablaEvaluacionModelo_TED);
        }

        public EvaluacionModelo_TEDDataTable EvaluacionModelo_TED
        {
            get { return this.tablaEvaluacionModelo_TED; }
        }

        [Serializable]
        public partial class EvaluacionModelo_TEDDataTable : TypedTableBase<EvaluacionModelo_TEDRow>
        {
            /// <summary>
            /// Kept so the ...Column accessors and the row properties use the same DataColumn
            /// objects as the table.
            /// </summary>
            private DataColumn columnaCODMODELO;
            private DataColumn columnaDESCRIPCION;
            private DataColumn columnaCODEVALUACIONCLASE;
            private DataColumn columnaCODEVALUACIONTIPO;
            private DataColumn columnaCODCARGOEMPRESA;
            private DataColumn columnaNIVELCARGOEMPRESA;
            private DataColumn columnaCODMANUALCARGO;

            public EvaluacionModelo_TEDDataTable()
            {
                this.TableName = "EvaluacionModelo_TED";
                // Every column, codes and levels included, is a string, so a level reads back as
                // text such as "2" and must be parsed before any numeric comparison.
                this.columnaCODMODELO = new DataColumn("CODMODELO", typeof(string));
                this.Columns.Add(this.columnaCODMODELO);
                this.columnaDESCRIPCION = new DataColumn("DESCRIPCION", typeof(string));
                this.Columns.Add(this.columnaDESCRIPCION);
                this.columnaCODEVALUACIONCLASE = new DataColumn("CODEVALUACIONCLASE", typeof(string));
                this.Columns.Add(this.columnaCODEVALUACIONCLASE);
                this.columnaCODEVALUACIONTIPO = new DataColumn("CODEVALUACIONTIPO", typeof(string));
                this.Columns.Add(this.columnaCODEVALUACIONTIPO);
                this.columnaCODCARGOEMPRESA = new DataColumn("CODCARGOEMPRESA", typeof(string));
                this.Columns.Add(this.columnaCODCARGOEMPRESA);
                this.columnaNIVELCARGOEMPRESA = new DataColumn("NIVELCARGOEMPRESA", typeof(string));
                this.Columns.Add(this.columnaNIVELCARGOEMPRESA);
                this.columnaCODMANUALCARGO = new DataColumn("CODMANUALCARGO", typeof(string));
                this.Columns.Add(this.columnaCODMANUALCARGO);
            }

            /// <summary>
            /// Deserialization entry point: the DataTable base restores the table from info, and
            /// this body adds nothing.
            /// </summary>
            protected EvaluacionModelo_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CODMODELOColumn
            {
                get { return this.columnaCODMODELO; }
            }

            public DataColumn DESCRIPCIONColumn
            {
                get { return this.columnaDESCRIPCION; }
            }

            public DataColumn CODEVALUACIONCLASEColumn
            {
                get { return this.columnaCODEVALUACIONCLASE; }
            }

            public DataColumn CODEVALUACIONTIPOColumn
            {
                get { return this.columnaCODEVALUACIONTIPO; }
            }

            public DataColumn CODCARGOEMPRESAColumn
            {
                get { return this.columnaCODCARGOEMPRESA; }
            }

            public DataColumn NIVELCARGOEMPRESAColumn
            {
                get { return this.columnaNIVELCARGOEMPRESA; }
            }

            public DataColumn CODMANUALCARGOColumn
            {
                get { return this.columnaCODMANUALCARGO; }
            }

            /// <summary>
            /// Lets Clone and Copy return this typed table instead of a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new EvaluacionModelo_TEDDataTable();
            }

            /// <summary>
            /// Every row the table creates passes through here, so enumeration and casts yield
            /// EvaluacionModelo_TEDRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EvaluacionModelo_TEDRow(builder);
            }

            /// <summary>
            /// Gives DataTable the row type for the row arrays it builds, such as the result of
            /// Select.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(EvaluacionModelo_TEDRow);
            }
        }

        public partial class EvaluacionModelo_TEDRow : DataRow
        {
            private EvaluacionModelo_TEDDataTable tabla;

            internal EvaluacionModelo_TEDRow(DataRowBuilder rb) : base(rb)
            {
                // Table comes from the builder via the DataRow base, so the cast holds for rows
                // this table created.
                this.tabla = (EvaluacionModelo_TEDDataTable)this.Table;
            }

            /// <summary>
            /// The getters cast straight to string, so a DBNull field throws InvalidCastException.
            /// Only CODMANUALCARGO has a typed null check below.
            /// </summary>
            public string CODMODELO
            {
                get { return (string)this[this.tabla.CODMODELOColumn]; }
                set { this[this.tabla.CODMODELOColumn] = value; }
            }

            public string DESCRIPCION
            {
                get { return (string)this[this.tabla.DESCRIPCIONColumn]; }
                set { this[this.tabla.DESCRIPCIONColumn] = value; }
            }

            public string CODEVALUACIONCLASE
            {
                get { return (string)this[this.tabla.CODEVALUACIONCLASEColumn]; }
                set { this[this.tabla.CODEVALUACIONCLASEColumn] = value; }
            }

            public string CODEVALUACIONTIPO
            {
                get { return (string)this[this.tabla.CODEVALUACIONTIPOColumn]; }
                set { this[this.tabla.CODEVALUACIONTIPOColumn] = value; }
            }

            public string CODCARGOEMPRESA
            {
                get { return (string)this[this.tabla.CODCARGOEMPRESAColumn]; }
                set { this[this.tabla.CODCARGOEMPRESAColumn] = value; }
            }

            public string NIVELCARGOEMPRESA
            {
                get { return (string)this[this.tabla.NIVELCARGOEMPRESAColumn]; }
                set { this[this.tabla.NIVELCARGOEMPRESAColumn] = value; }
            }

            /// <summary>
            /// When the value may be absent, read IsCODMANUALCARGONull first, because this getter
            /// throws on DBNull.
            /// </summary>
            public string CODMANUALCARGO
            {
                get { return (string)this[this.tabla.CODMANUALCARGOColumn]; }
                set { this[this.tabla.CODMANUALCARGOColumn] = value; }
            }

            /// <summary>
            /// True when the field holds DBNull rather than text.
            /// </summary>
            public bool IsCODMANUALCARGONull()
            {
                return this.IsNull(this.tabla.CODMANUALCARGOColumn);
            }
        }
    }
}
