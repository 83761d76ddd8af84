/*
 * Holds mail-related data in memory as a DataSet of five separate typed tables, each a nested
 * table class paired with a row class. The DataSet constructor creates each table, whose own
 * constructor defines its columns in a fixed order, and the typed properties return those same
 * instances. Rows come from a table's New...Row method, which runs DataTable.NewRow through the
 * overridden NewRowFromBuilder, so each row is the typed class and caches its table to find its
 * columns. A new row is detached with every cell DBNull until set, and joins its table only
 * through Add...Row. Typed getters cast cells directly, so reading an unset cell throws
 * InvalidCastException.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado CorreoDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class CorreoDs : DataSet
    {
        /// <summary>
        /// Each field keeps the instance that the constructor also adds to Tables, so the typed
        /// properties return it without a lookup by name.
        /// </summary>
        private CorreoDataTable tablaCorreo;
        private PlantillaDataTable tablaPlantilla;
        private SolicitudDataTable tablaSolicitud;
        private EMailDataTable tablaEMail;
        private CONFIGURACIONSMTP_THDataTable tablaCONFIGURACIONSMTP_TH;

        public CorreoDs()
        {
            // DataSetName is the name the DataSet carries, for example as the root element when it
            // is written with WriteXml.
            this.DataSetName = "CorreoDs";
            this.tablaCorreo = new CorreoDataTable();
            // The order of Tables.Add fixes each table's index: Correo is Tables[0], Plantilla 1,
            // Solicitud 2, EMail 3 and CONFIGURACIONSMTP_TH 4. Adding a second table under a name
            // already present throws DuplicateNameException.
            this.Tables.Add(this.tablaCorreo);
            this.tablaPlantilla = new PlantillaDataTable();
            this.Tables.Add(this.tablaPlantilla);
            this.tablaSolicitud = new SolicitudDataTable();
            this.Tables.Add(this.tablaSolicitud);
            this.tablaEMail = new EMailDataTable();
            this.Tables.Add(this.tablaEMail);
            this.tablaCONFIGURACIONSMTP_TH = new CONFIGURACIONSMTP_THDataTable();
            // This constructor sets up no relation, primary key or constraint, so the tables do
            // not reference one another and Rows.Find has no key to search on.
            this.Tables.Add(this.tablaCONFIGURACIONSMTP_TH);
        }

        /// <summary>
        /// Typed accessor for the Correo table. The other four properties follow the same pattern
        /// and return the field set by the constructor.
        /// </summary>
        public CorreoDataTable Correo
        {
            get { return this.tablaCorreo; }
        }

        public PlantillaDataTable Plantilla
        {
            get { return this.tablaPlantilla; }
        }

        public SolicitudDataTable Solicitud
        {
            get { return this.tablaSolicitud; }
        }

        public EMailDataTable EMail
        {
            get { return this.tablaEMail; }
        }

        public CONFIGURACIONSMTP_THDataTable CONFIGURACIONSMTP_TH
        {
            get { return this.tablaCONFIGURACIONSMTP_TH; }
        }

        [Serializable]
        public partial class CorreoDataTable : TypedTableBase<CorreoRow>
        {
            /// <summary>
            /// The constructor fills these fields, and the ...Column properties expose them.
            /// CorreoRow uses them to read and write cells by column object rather than by name.
            /// </summary>
            private DataColumn columnaCodCorreo;
            private DataColumn columnaPara;
            private DataColumn columnaAsunto;
            private DataColumn columnaCuerpo;
            private DataColumn columnaFormato;

            public CorreoDataTable()
            {
                this.TableName = "Correo";
                // Columns are added in this order, so the ordinals are CodCorreo 0, Para 1, Asunto
                // 2, Cuerpo 3 and Formato 4. For example, row[1] reads the same cell as row.Para.
                // Only CodCorreo is decimal; the other four hold strings.
                this.columnaCodCorreo = new DataColumn("CodCorreo", typeof(decimal));
                this.Columns.Add(this.columnaCodCorreo);
                this.columnaPara = new DataColumn("Para", typeof(string));
                this.Columns.Add(this.columnaPara);
                this.columnaAsunto = new DataColumn("Asunto", typeof(string));
                this.Columns.Add(this.columnaAsunto);
                this.columnaCuerpo = new DataColumn("Cuerpo", typeof(string));
                this.Columns.Add(this.columnaCuerpo);
                this.columnaFormato = new DataColumn("Formato", typeof(string));
                this.Columns.Add(this.columnaFormato);
            }

            /// <summary>
            /// Deserialization constructor: it passes the serialized state to the DataTable base
            /// and runs no code of its own.
            /// </summary>
            protected CorreoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodCorreoColumn
            {
                get { return this.columnaCodCorreo; }
            }

            public DataColumn ParaColumn
            {
                get { return this.columnaPara; }
            }

            public DataColumn AsuntoColumn
            {
                get { return this.columnaAsunto; }
            }

            public DataColumn CuerpoColumn
            {
                get { return this.columnaCuerpo; }
            }

            public DataColumn FormatoColumn
            {
                get { return this.columnaFormato; }
            }

            /// <summary>
            /// Equals Rows.Count. It includes rows marked Deleted until AcceptChanges runs, and
            /// leaves out a row made by NewCorreoRow until AddCorreoRow adds it.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Positional access, cast to CorreoRow. An index outside 0 to Count - 1 throws
            /// IndexOutOfRangeException from the Rows collection.
            /// </summary>
            public CorreoRow this[int index]
            {
                get { return (CorreoRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached CorreoRow with every cell DBNull. DataTable.NewRow builds it
            /// through NewRowFromBuilder below, which is why the cast holds.
            /// </summary>
            public CorreoRow NewCorreoRow()
            {
                return (CorreoRow)this.NewRow();
            }

            /// <summary>
            /// Attaching the row sets its RowState to Added. Passing null throws
            /// ArgumentNullException, and a row that already belongs to this or another table
            /// throws ArgumentException.
            /// </summary>
            public void AddCorreoRow(CorreoRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// DataTable.Clone and Copy call CreateInstance, so a clone of this table is again a
            /// CorreoDataTable with the constructor's columns.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new CorreoDataTable();
            }

            /// <summary>
            /// Every row this table builds passes through here. That makes each one a CorreoRow and
            /// lets the row constructor cast Table without failing.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CorreoRow(builder);
            }

            /// <summary>
            /// Tells the DataTable base which row class this table produces; it must stay in step
            /// with NewRowFromBuilder.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(CorreoRow);
            }
        }

        public partial class CorreoRow : DataRow
        {
            /// <summary>
            /// The owning table, cached once in the constructor so each property can fetch its
            /// DataColumn object directly.
            /// </summary>
            private CorreoDataTable tabla;

            /// <summary>
            /// Internal, so rows are made only through the table's NewRowFromBuilder. The builder
            /// has already tied the row to its table, so Table is set when the cast runs.
            /// </summary>
            internal CorreoRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (CorreoDataTable)this.Table;
            }

            /// <summary>
            /// Setting CodCorreo = 15 stores a boxed decimal 15m, and the getter unboxes it back.
            /// On a fresh row the cell is DBNull.Value and the unboxing cast throws
            /// InvalidCastException, so test IsNull(table.CodCorreoColumn) first.
            /// </summary>
            public decimal CodCorreo
            {
                get { return (decimal)this[this.tabla.CodCorreoColumn]; }
                set { this[this.tabla.CodCorreoColumn] = value; }
            }

            /// <summary>
            /// String getters cast the cell straight to string, so an unset or DBNull cell throws
            /// InvalidCastException instead of returning null. Asunto, Cuerpo and Formato behave
            /// the same.
            /// </summary>
            public string Para
            {
                get { return (string)this[this.tabla.ParaColumn]; }
                set { this[this.tabla.ParaColumn] = value; }
            }

            public string Asunto
            {
                get { return (string)this[this.tabla.AsuntoColumn]; }
                set { this[this.tabla.AsuntoColumn] = value; }
            }

            public string Cuerpo
            {
                get { return (string)this[this.tabla.CuerpoColumn]; }
                set { this[this.tabla.CuerpoColumn] = value; }
            }

            public string Formato
            {
                get { return (string)this[this.tabla.FormatoColumn]; }
                set { this[this.tabla.FormatoColumn] = value; }
            }
        }

        [Serializable]
        public partial class PlantillaDataTable : TypedTableBase<PlantillaRow>
        {
            /// <summary>
            /// Three string columns. Formato and Asunto share names with Correo's columns, but
            /// nothing here links the two tables.
            /// </summary>
            private DataColumn columnaFormato;
            private DataColumn columnaAsunto;
            private DataColumn columnaPlantillaCuerpo;

            public PlantillaDataTable()
            {
                this.TableName = "Plantilla";
                // Ordinals follow this order: Formato 0, Asunto 1, PlantillaCuerpo 2.
                this.columnaFormato = new DataColumn("Formato", typeof(string));
                this.Columns.Add(this.columnaFormato);
                this.columnaAsunto = new DataColumn("Asunto", typeof(string));
                this.Columns.Add(this.columnaAsunto);
                this.columnaPlantillaCuerpo = new DataColumn("PlantillaCuerpo", typeof(string));
                this.Columns.Add(this.columnaPlantillaCuerpo);
            }

            protected PlantillaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn FormatoColumn
            {
                get { return this.columnaFormato; }
            }

            public DataColumn AsuntoColumn
            {
                get { return this.columnaAsunto; }
            }

            public DataColumn PlantillaCuerpoColumn
            {
                get { return this.columnaPlantillaCuerpo; }
            }

            /// <summary>
            /// Counts as in CorreoDataTable: Deleted rows stay counted until AcceptChanges, and
            /// detached rows are not counted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public PlantillaRow this[int index]
            {
                get { return (PlantillaRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row with all three cells DBNull. It becomes part of the table
            /// only after AddPlantillaRow.
            /// </summary>
            public PlantillaRow NewPlantillaRow()
            {
                return (PlantillaRow)this.NewRow();
            }

            public void AddPlantillaRow(PlantillaRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new PlantillaDataTable();
            }

            /// <summary>
            /// Makes every row of this table a PlantillaRow, which the row constructor and the
            /// indexer rely on when they cast.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PlantillaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(PlantillaRow);
            }
        }

        public partial class PlantillaRow : DataRow
        {
            /// <summary>
            /// Cached owning table, used by the three properties below to reach their columns.
            /// </summary>
            private PlantillaDataTable tabla;

            internal PlantillaRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (PlantillaDataTable)this.Table;
            }

            public string Formato
            {
                get { return (string)this[this.tabla.FormatoColumn]; }
                set { this[this.tabla.FormatoColumn] = value; }
            }

            public string Asunto
            {
                get { return (string)this[this.tabla.AsuntoColumn]; }
                set { this[this.tabla.AsuntoColumn] = value; }
            }

            /// <summary>
            /// As with every string property here, reading PlantillaCuerpo before it is set throws
            /// InvalidCastException because the cell holds DBNull.
            /// </summary>
            public string PlantillaCuerpo
            {
                get { return (string)this[this.tabla.PlantillaCuerpoColumn]; }
                set { this[this.tabla.PlantillaCuerpoColumn] = value; }
            }
        }

        [Serializable]
        public partial class SolicitudDataTable : TypedTableBase<SolicitudRow>
        {
            private DataColumn columnaCodCorreoSolicitud;
            private DataColumn columnaCorreoSolicitudTipo;
            private DataColumn columnaParamXML;

            public SolicitudDataTable()
            {
                this.TableName = "Solicitud";
                // Ordinals are CodCorreoSolicitud 0, CorreoSolicitudTipo 1 and ParamXML 2. Only
                // the first column is decimal.
                this.columnaCodCorreoSolicitud = new DataColumn("CodCorreoSolicitud", typeof(decimal));
                this.Columns.Add(this.columnaCodCorreoSolicitud);
                this.columnaCorreoSolicitudTipo = new DataColumn("CorreoSolicitudTipo", typeof(string));
                this.Columns.Add(this.columnaCorreoSolicitudTipo);
                // ParamXML is a plain string column; nothing in this table parses or checks its
                // content as XML.
                this.columnaParamXML = new DataColumn("ParamXML", typeof(string));
                this.Columns.Add(this.columnaParamXML);
            }

            protected SolicitudDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodCorreoSolicitudColumn
            {
                get { return this.columnaCodCorreoSolicitud; }
            }

            public DataColumn CorreoSolicitudTipoColumn
            {
                get { return this.columnaCorreoSolicitudTipo; }
            }

            public DataColumn ParamXMLColumn
            {
                get { return this.columnaParamXML; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public SolicitudRow this[int index]
            {
                get { return (SolicitudRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached SolicitudRow. CodCorreoSolicitud throws on read until a value is
            /// set, because unboxing DBNull to decimal fails.
            /// </summary>
            public SolicitudRow NewSolicitudRow()
            {
                return (SolicitudRow)this.NewRow();
            }

            public void AddSolicitudRow(SolicitudRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy use this, which keeps the copy typed as SolicitudDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new SolicitudDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SolicitudRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(SolicitudRow);
            }
        }

        public partial class SolicitudRow : DataRow
        {
            private SolicitudDataTable tabla;

            internal SolicitudRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (SolicitudDataTable)this.Table;
            }

            /// <summary>
            /// Example: assigning 7 stores 7m and reading returns 7m. Reading from a fresh row
            /// throws InvalidCastException.
            /// </summary>
            public decimal CodCorreoSolicitud
            {
                get { return (decimal)this[this.tabla.CodCorreoSolicitudColumn]; }
                set { this[this.tabla.CodCorreoSolicitudColumn] = value; }
            }

            public string CorreoSolicitudTipo
            {
                get { return (string)this[this.tabla.CorreoSolicitudTipoColumn]; }
                set { this[this.tabla.CorreoSolicitudTipoColumn] = value; }
            }

            public string ParamXML
            {
                get { return (string)this[this.tabla.ParamXMLColumn]; }
                set { this[this.tabla.ParamXMLColumn] = value; }
            }
        }

        [Serializable]
        public partial class EMailDataTable : TypedTableBase<EMailRow>
        {
            private DataColumn columnaEMail;

            public EMailDataTable()
            {
                this.TableName = "EMail";
                // The only column has the same name as the table, EMail, and sits at ordinal 0.
                // EMailRow.EMail reads and writes it.
                this.columnaEMail = new DataColumn("EMail", typeof(string));
                this.Columns.Add(this.columnaEMail);
            }

            protected EMailDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn EMailColumn
            {
                get { return this.columnaEMail; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public EMailRow this[int index]
            {
                get { return (EMailRow)this.Rows[index]; }
            }

            /// <summary>
            /// A new EMailRow starts with EMail as DBNull and is counted only after AddEMailRow.
            /// </summary>
            public EMailRow NewEMailRow()
            {
                return (EMailRow)this.NewRow();
            }

            public void AddEMailRow(EMailRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new EMailDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EMailRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EMailRow);
            }
        }

        public partial class EMailRow : DataRow
        {
            private EMailDataTable tabla;

            internal EMailRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (EMailDataTable)this.Table;
            }

            /// <summary>
            /// Returns the stored string as is. An unset cell throws InvalidCastException rather
            /// than returning null.
            /// </summary>
            public string EMail
            {
                get { return (string)this[this.tabla.EMailColumn]; }
                set { this[this.tabla.EMailColumn] = value; }
            }
        }

        [Serializable]
        public partial class CONFIGURACIONSMTP_THDataTable : TypedTableBase<CONFIGURACIONSMTP_THRow>
        {
            /// <summary>
            /// Thirteen column fields, one per setting. Only the port column is decimal; every
            /// other value, including SMTPSSL and OAUTH, is held as a string.
            /// </summary>
            private DataColumn columnaSMTPSERVER;
            private DataColumn columnaSMTPSERVERPORT;
            private DataColumn columnaSMTPSENDUSERNAME;
            private DataColumn columnaSMTPSENDPASSWORD;
            private DataColumn columnaSMTPFROM;
            private DataColumn columnaSMTPFROMREALNAME;
            private DataColumn columnaSMTPCCO;
            private DataColumn columnaSMTPSSL;
            private DataColumn columnaSMTPSECURITYPROTOCOL;
            private DataColumn columnaOAUTH;
            private DataColumn columnaCLIENTID;
            private DataColumn columnaCLIENTSECRET;
            private DataColumn columnaTENANTID;

            public CONFIGURACIONSMTP_THDataTable()
            {
                // Ordinals follow the order of Add, from SMTPSERVER at 0 and SMTPSERVERPORT at 1
                // through TENANTID at 12.
                this.TableName = "CONFIGURACIONSMTP_TH";
                this.columnaSMTPSERVER = new DataColumn("SMTPSERVER", typeof(string));
                this.Columns.Add(this.columnaSMTPSERVER);
                // The port is held as decimal, so a value such as 587 is stored as 587m and a
                // caller needing an int must convert it.
                this.columnaSMTPSERVERPORT = new DataColumn("SMTPSERVERPORT", typeof(decimal));
                this.Columns.Add(this.columnaSMTPSERVERPORT);
                this.columnaSMTPSENDUSERNAME = new DataColumn("SMTPSENDUSERNAME", typeof(string));
                this.Columns.Add(this.columnaSMTPSENDUSERNAME);
                this.columnaSMTPSENDPASSWORD = new DataColumn("SMTPSENDPASSWORD", typeof(string));
                this.Columns.Add(this.columnaSMTPSENDPASSWORD);
                this.columnaSMTPFROM = new DataColumn("SMTPFROM", typeof(string));
                this.Columns.Add(this.columnaSMTPFROM);
                this.columnaSMTPFROMREALNAME = new DataColumn("SMTPFROMREALNAME", typeof(string));
                this.Columns.Add(this.columnaSMTPFROMREALNAME);
                this.columnaSMTPCCO = new DataColumn("SMTPCCO", typeof(string));
                this.Columns.Add(this.columnaSMTPCCO);
                // SMTPSSL is a string column, not a Boolean. This table hands its value over
                // unchanged and does no interpretation.
                this.columnaSMTPSSL = new DataColumn("SMTPSSL", typeof(string));
                this.Columns.Add(this.columnaSMTPSSL);
                this.columnaSMTPSECURITYPROTOCOL = new DataColumn("SMTPSECURITYPROTOCOL", typeof(string));
                this.Columns.Add(this.columnaSMTPSECURITYPROTOCOL);
                this.columnaOAUTH = new DataColumn("OAUTH", typeof(string));
                this.Columns.Add(this.columnaOAUTH);
                this.columnaCLIENTID = new DataColumn("CLIENTID", typeof(string));
                this.Columns.Add(this.columnaCLIENTID);
                this.columnaCLIENTSECRET = new DataColumn("CLIENTSECRET", typeof(string));
                this.Columns.Add(this.columnaCLIENTSECRET);
                this.columnaTENANTID = new DataColumn("TENANTID", typeof(string));
                this.Columns.Add(this.columnaTENANTID);
            }

            protected CONFIGURACIONSMTP_THDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn SMTPSERVERColumn
            {
                get { return this.columnaSMTPSERVER; }
            }

            public DataColumn SMTPSERVERPORTColumn
            {
                get { return this.columnaSMTPSERVERPORT; }
            }

            public DataColumn SMTPSENDUSERNAMEColumn
            {
                get { return this.columnaSMTPSENDUSERNAME; }
            }

            public DataColumn SMTPSENDPASSWORDColumn
            {
                get { return this.columnaSMTPSENDPASSWORD; }
            }

            public DataColumn SMTPFROMColumn
            {
                get { return this.columnaSMTPFROM; }
            }

            public DataColumn SMTPFROMREALNAMEColumn
            {
                get { return this.columnaSMTPFROMREALNAME; }
            }

            public DataColumn SMTPCCOColumn
            {
                get { return this.columnaSMTPCCO; }
            }

            public DataColumn SMTPSSLColumn
            {
                get { return this.columnaSMTPSSL; }
            }

            public DataColumn SMTPSECURITYPROTOCOLColumn
            {
                get { return this.columnaSMTPSECURITYPROTOCOL; }
            }

            public DataColumn OAUTHColumn
            {
                get { return this.columnaOAUTH; }
            }

            public DataColumn CLIENTIDColumn
            {
                get { return this.columnaCLIENTID; }
            }

            public DataColumn CLIENTSECRETColumn
            {
                get { return this.columnaCLIENTSECRET; }
            }

            public DataColumn TENANTIDColumn
            {
                get { return this.columnaTENANTID; }
            }

            /// <summary>
            /// Same meaning as CorreoDataTable.Count: Deleted rows count until AcceptChanges, and
            /// detached rows do not.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public CONFIGURACIONSMTP_THRow this[int index]
            {
                get { return (CONFIGURACIONSMTP_THRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a new row with all thirteen cells DBNull. Each typed getter throws until its
            /// cell is set.
            /// </summary>
            public CONFIGURACIONSMTP_THRow NewCONFIGURACIONSMTP_THRow()
            {
                return (CONFIGURACIONSMTP_THRow)this.NewRow();
            }

            public void AddCONFIGURACIONSMTP_THRow(CONFIGURACIONSMTP_THRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy produce this table type through CreateInstance.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new CONFIGURACIONSMTP_THDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CONFIGURACIONSMTP_THRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(CONFIGURACIONSMTP_THRow);
            }
        }

        public partial class CONFIGURACIONSMTP_THRow : DataRow
        {
            /// <summary>
            /// Cached owning table, used to resolve each of the thirteen columns.
            /// </summary>
            private CONFIGURACIONSMTP_THDataTable tabla;

            internal CONFIGURACIONSMTP_THRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (CONFIGURACIONSMTP_THDataTable)this.Table;
            }

            public string SMTPSERVER
            {
                get { return (string)this[this.tabla.SMTPSERVERColumn]; }
                set { this[this.tabla.SMTPSERVERColumn] = value; }
            }

            /// <summary>
            /// Unboxes the decimal port: after SMTPSERVERPORT = 25 the getter returns 25m. On
            /// DBNull it throws InvalidCastException.
            /// </summary>
            public decimal SMTPSERVERPORT
            {
                get { return (decimal)this[this.tabla.SMTPSERVERPORTColumn]; }
                set { this[this.tabla.SMTPSERVERPORTColumn] = value; }
            }

            public string SMTPSENDUSERNAME
            {
                get { return (string)this[this.tabla.SMTPSENDUSERNAMEColumn]; }
                set { this[this.tabla.SMTPSENDUSERNAMEColumn] = value; }
            }

            public string SMTPSENDPASSWORD
            {
                get { return (string)this[this.tabla.SMTPSENDPASSWORDColumn]; }
                set { this[this.tabla.SMTPSENDPASSWORDColumn] = value; }
            }

            public string SMTPFROM
            {
                get { return (string)this[this.tabla.SMTPFROMColumn]; }
                set { this[this.tabla.SMTPFROMColumn] = value; }
            }

            public string SMTPFROMREALNAME
            {
                get { return (string)this[this.tabla.SMTPFROMREALNAMEColumn]; }
                set { this[this.tabla.SMTPFROMREALNAMEColumn] = value; }
            }

            public string SMTPCCO
            {
                get { return (string)this[this.tabla.SMTPCCOColumn]; }
                set { this[this.tabla.SMTPCCOColumn] = value; }
            }

            /// <summary>
            /// Returns the raw SSL string as stored; the getter does no parsing.
            /// </summary>
            public string SMTPSSL
            {
                get { return (string)this[this.tabla.SMTPSSLColumn]; }
                set { this[this.tabla.SMTPSSLColumn] = value; }
            }

            public string SMTPSECURITYPROTOCOL
            {
                get { return (string)this[this.tabla.SMTPSECURITYPROTOCOLColumn]; }
                set { this[this.tabla.SMTPSECURITYPROTOCOLColumn] = value; }
            }

            /// <summary>
            /// Raw OAUTH string. CLIENTID, CLIENTSECRET and TENANTID below are likewise plain
            /// strings with the same DBNull rule on read.
            /// </summary>
            public string OAUTH
            {
                get { return (string)this[this.tabla.OAUTHColumn]; }
                set { this[this.tabla.OAUTHColumn] = value; }
            }

            public string CLIENTID
            {
                get { return (string)this[this.tabla.CLIENTIDColumn]; }
                set { this[this.tabla.CLIENTIDColumn] = value; }
            }

            public string CLIENTSECRET
            {
                get { return (string)this[this.tabla.CLIENTSECRETColumn]; }
                set { this[this.tabla.CLIENTSECRETColumn] = value; }
            }

            public string TENANTID
            {
                get { return (string)this[this.tabla.TENANTIDColumn]; }
                set { this[this.tabla.TENANTIDColumn] = value; }
            }
        }
    }
}
