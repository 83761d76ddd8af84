/*
 * Builds the DataSet DepuracionEmpleadoDs around one table, DEPURACIONEMPLEADO_TPP, whose columns
 * come in groups that share a stem with the suffixes _O and _M and, for most stems, _ESTADO and
 * _OBS. The DataSet constructor adds a new table, and the table's constructor names it before
 * calling InitClass; the DEPURACIONEMPLEADO_TPP property later finds the table again by that name.
 * Rows are reached by position through the table's indexer and read through seventeen typed
 * properties, fifteen decimal and two string. A handler delegate, its event-args class and two
 * table events are declared for row changes.
 */
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Resto de DepuracionEmpleadoDs que su pieza de diseñador (DepuracionEmpleadoDs.Designer.cs)
    /// no trae, en su forma más simple: el constructor del DataSet con su tabla, los campos de
    /// columna que InitVars/InitClass asignan, el constructor de la tabla, sus eventos de fila y la
    /// fila tipada.
    /// </summary>
    public partial class DepuracionEmpleadoDs
    {
        public DepuracionEmpleadoDs()
        {
            // DataSetName becomes the root element name when the DataSet is written as XML.
            DataSetName = "DepuracionEmpleadoDs";
            // The table is only added to Tables and not kept in a field, so the typed property
            // below has to find it again by name on every call.
            Tables.Add(new DEPURACIONEMPLEADO_TPPDataTable());
        }

        public DEPURACIONEMPLEADO_TPPDataTable DEPURACIONEMPLEADO_TPP
        {
            // The lookup depends on the name set in the table's constructor. Tables[name] returns
            // null when no table has that name, and casting null gives null, so this property
            // returns null rather than throwing if the table was removed.
            get { return (DEPURACIONEMPLEADO_TPPDataTable)this.Tables["DEPURACIONEMPLEADO_TPP"]; }
        }

        /// <summary>
        /// Handlers receive the sender and a DEPURACIONEMPLEADO_TPPRowChangeEvent that carries the
        /// affected typed row and the DataRowAction.
        /// </summary>
        public delegate void DEPURACIONEMPLEADO_TPPRowChangeEventHandler(object sender, DEPURACIONEMPLEADO_TPPRowChangeEvent e);

        public partial class DEPURACIONEMPLEADO_TPPDataTable
        {
            /// <summary>
            /// These fields hold the table's column objects; seventeen of them are returned through
            /// the ...Column properties in this class, and the typed row reads cells through those
            /// objects.
            /// </summary>
            private DataColumn columnCODDEPURACIONPROCESO;
            private DataColumn columnCODDEPENDENCIA;
            private DataColumn columnCODEMPLEADO;
            private DataColumn columnINCONSISTENCIAREGISTRO;
            private DataColumn columnOBSERVACIONRECTOR;
            private DataColumn columnOBSERVACIONINCONSISTENCIAS;
            private DataColumn columnNOMBRE1_O;
            private DataColumn columnNOMBRE1_M;
            private DataColumn columnNOMBRE1_ESTADO;
            private DataColumn columnNOMBRE1_OBS;
            private DataColumn columnNOMBRE2_O;
            private DataColumn columnNOMBRE2_M;
            private DataColumn columnNOMBRE2_ESTADO;
            private DataColumn columnNOMBRE2_OBS;
            private DataColumn columnAPELLIDO1_O;
            private DataColumn columnAPELLIDO1_M;
            private DataColumn columnAPELLIDO1_ESTADO;
            private DataColumn columnAPELLIDO1_OBS;
            private DataColumn columnAPELLIDO2_O;
            private DataColumn columnAPELLIDO2_M;
            private DataColumn columnAPELLIDO2_ESTADO;
            private DataColumn columnAPELLIDO2_OBS;
            private DataColumn columnCODPROFESION_O;
            private DataColumn columnCODPROFESION_M;
            private DataColumn columnCODPROFESION_ESTADO;
            private DataColumn columnCODPROFESION_OBS;
            private DataColumn columnNUMDOCUMENTO_O;
            private DataColumn columnNUMDOCUMENTO_M;
            private DataColumn columnNUMDOCUMENTO_ESTADO;
            private DataColumn columnNUMDOCUMENTO_OBS;
            private DataColumn columnCODCARGOEMPRESA_O;
            private DataColumn columnCODCARGOEMPRESA_M;
            private DataColumn columnCARGOEMPRESA_ESTADO;
            private DataColumn columnCARGOEMPRESA_OBS;
            private DataColumn columnCODNIVELCONTRATACION_O;
            private DataColumn columnCODNIVELCONTRATACION_M;
            private DataColumn columnCODNIVELCONTRATACION_ESTADO;
            private DataColumn columnCODNIVELCONTRATACION_OBS;
            private DataColumn columnCODSITUACIONLABORAL_O;
            private DataColumn columnCODSITUACIONLABORAL_M;
            private DataColumn columnCODSITUACIONLABORAL_ESTADO;
            private DataColumn columnCODSITUACIONLABORAL_OBS;
            private DataColumn columnCODDEPENDENCIA_O;
            private DataColumn columnCODDEPENDENCIA_M;
            private DataColumn columnCODDEPENDENCIA_ESTADO;
            private DataColumn columnCODDEPENDENCIA_OBS;
            private DataColumn columnCODVINCULACIONNOVEDAD_O;
            private DataColumn columnCODVINCULACIONNOVEDAD_M;
            private DataColumn columnCODVINCULACIONNOVEDAD_ESTADO;
            private DataColumn columnCODVINCULACIONNOVEDAD_OBS;
            private DataColumn columnCODCIUDADUBICACIONLABORAL_O;
            private DataColumn columnCODCIUDADUBICACIONLABORAL_M;
            private DataColumn columnCIUDADUBICACIONLABORAL_ESTADO;
            private DataColumn columnCIUDADUBICACIONLABORAL_OBS;
            private DataColumn columnCODAREAEDUCATIVA_O;
            private DataColumn columnCODAREAEDUCATIVA_M;
            private DataColumn columnAREAEDUCATIVA_ESTADO;
            private DataColumn columnAREAEDUCATIVA_OBS;
            private DataColumn columnCODNIVELEDUCACION_O;
            private DataColumn columnCODNIVELEDUCACION_M;
            private DataColumn columnNIVELEDUCACION_ESTADO;
            private DataColumn columnNIVELEDUCACION_OBS;
            private DataColumn columnCODNIVELDICTA_O;
            private DataColumn columnCODNIVELDICTA_M;
            private DataColumn columnNIVELDICTA_ESTADO;
            private DataColumn columnNIVELDICTA_OBS;
            private DataColumn columnCODAREAEDUCATIVATECNICA_O;
            private DataColumn columnCODAREAEDUCATIVATECNICA_M;
            private DataColumn columnAREAEDUCATIVATECNICA_ESTADO;
            private DataColumn columnAREAEDUCATIVATECNICA_OBS;
            private DataColumn columnCODVINCULACIONTIPO_O;
            private DataColumn columnCODVINCULACIONTIPO_M;
            private DataColumn columnVINCULACIONTIPO_ESTADO;
            private DataColumn columnVINCULACIONTIPO_OBS;
            private DataColumn columnGRADO_O;
            private DataColumn columnGRADO_M;
            private DataColumn columnCODESTADOCIVIL_O;
            private DataColumn columnCODESTADOCIVIL_M;
            private DataColumn columnCODESTADOCIVIL_ESTADO;
            private DataColumn columnCODESTADOCIVIL_OBS;
            private DataColumn columnOTRAAREAEDUCATIVATECNICA;

            public DEPURACIONEMPLEADO_TPPDataTable()
            {
                // TableName is set before InitClass runs, so code inside InitClass already sees
                // the final name, and the DataSet's lookup by "DEPURACIONEMPLEADO_TPP" finds this
                // table.
                TableName = "DEPURACIONEMPLEADO_TPP";
                InitClass();
            }

            /// <summary>
            /// Declared with the typed handler, so subscribers get the typed row directly instead
            /// of casting from DataRowChangeEventArgs.
            /// </summary>
            public event DEPURACIONEMPLEADO_TPPRowChangeEventHandler DEPURACIONEMPLEADO_TPPRowChanged;

            public event DEPURACIONEMPLEADO_TPPRowChangeEventHandler DEPURACIONEMPLEADO_TPPRowChanging;

            // fila por posicion y columnas que lee DepuracionPlantaInconsistenciasPorEmpleadoUC (055)
            public DEPURACIONEMPLEADO_TPPRow this[int index]
            {
                // The cast requires every row in Rows to be a DEPURACIONEMPLEADO_TPPRow, otherwise
                // it throws InvalidCastException. An index outside 0 to Rows.Count-1 throws
                // IndexOutOfRangeException.
                get { return (DEPURACIONEMPLEADO_TPPRow)this.Rows[index]; }
            }

            public DataColumn INCONSISTENCIAREGISTROColumn
            {
                // Each ...Column property returns its cached field, and the row accessors index
                // cells by this DataColumn object rather than by name.
                get { return this.columnINCONSISTENCIAREGISTRO; }
            }

            public DataColumn CODAREAEDUCATIVATECNICA_MColumn
            {
                get { return this.columnCODAREAEDUCATIVATECNICA_M; }
            }

            public DataColumn CODAREAEDUCATIVATECNICA_OColumn
            {
                get { return this.columnCODAREAEDUCATIVATECNICA_O; }
            }

            public DataColumn CODAREAEDUCATIVA_MColumn
            {
                get { return this.columnCODAREAEDUCATIVA_M; }
            }

            public DataColumn CODAREAEDUCATIVA_OColumn
            {
                get { return this.columnCODAREAEDUCATIVA_O; }
            }

            public DataColumn CODESTADOCIVIL_MColumn
            {
                get { return this.columnCODESTADOCIVIL_M; }
            }

            public DataColumn CODESTADOCIVIL_OColumn
            {
                get { return this.columnCODESTADOCIVIL_O; }
            }

            public DataColumn CODNIVELCONTRATACION_MColumn
            {
                get { return this.columnCODNIVELCONTRATACION_M; }
            }

            public DataColumn CODNIVELCONTRATACION_OColumn
            {
                get { return this.columnCODNIVELCONTRATACION_O; }
            }

            public DataColumn CODNIVELDICTA_MColumn
            {
                get { return this.columnCODNIVELDICTA_M; }
            }

            public DataColumn CODNIVELDICTA_OColumn
            {
                get { return this.columnCODNIVELDICTA_O; }
            }

            public DataColumn CODNIVELEDUCACION_MColumn
            {
                get { return this.columnCODNIVELEDUCACION_M; }
            }

            public DataColumn CODNIVELEDUCACION_OColumn
            {
                get { return this.columnCODNIVELEDUCACION_O; }
            }

            public DataColumn CODSITUACIONLABORAL_MColumn
            {
                get { return this.columnCODSITUACIONLABORAL_M; }
            }

            public DataColumn CODSITUACIONLABORAL_OColumn
            {
                get { return this.columnCODSITUACIONLABORAL_O; }
            }

            public DataColumn GRADO_MColumn
            {
                get { return this.columnGRADO_M; }
            }

            public DataColumn GRADO_OColumn
            {
                get { return this.columnGRADO_O; }
            }
        }

        public class DEPURACIONEMPLEADO_TPPRow : DataRow
        {
            /// <summary>
            /// Cached in the constructor so that each accessor reaches the column objects without
            /// casting Table again.
            /// </summary>
            private DEPURACIONEMPLEADO_TPPDataTable tabla;

            internal DEPURACIONEMPLEADO_TPPRow(DataRowBuilder builder) : base(builder)
            {
                // The cast requires the owning table to be a DEPURACIONEMPLEADO_TPPDataTable; a
                // row built for any other table throws InvalidCastException here.
                this.tabla = (DEPURACIONEMPLEADO_TPPDataTable)this.Table;
            }

            public decimal INCONSISTENCIAREGISTRO
            {
                // Unboxing throws InvalidCastException when the cell is DBNull, so callers check
                // row.IsNull(table.INCONSISTENCIAREGISTROColumn) first. The setter changes an
                // Unchanged row to Modified.
                get { return (decimal)this[this.tabla.INCONSISTENCIAREGISTROColumn]; }
                set { this[this.tabla.INCONSISTENCIAREGISTROColumn] = value; }
            }

            public decimal CODAREAEDUCATIVATECNICA_M
            {
                // Each _M and _O pair reads two separate columns, and the row does not compare
                // them; for example, CODAREAEDUCATIVATECNICA_M 3 and CODAREAEDUCATIVATECNICA_O 5
                // are returned as they are stored.
                get { return (decimal)this[this.tabla.CODAREAEDUCATIVATECNICA_MColumn]; }
                set { this[this.tabla.CODAREAEDUCATIVATECNICA_MColumn] = value; }
            }

            public decimal CODAREAEDUCATIVATECNICA_O
            {
                get { return (decimal)this[this.tabla.CODAREAEDUCATIVATECNICA_OColumn]; }
                set { this[this.tabla.CODAREAEDUCATIVATECNICA_OColumn] = value; }
            }

            public decimal CODAREAEDUCATIVA_M
            {
                get { return (decimal)this[this.tabla.CODAREAEDUCATIVA_MColumn]; }
                set { this[this.tabla.CODAREAEDUCATIVA_MColumn] = value; }
            }

            public decimal CODAREAEDUCATIVA_O
            {
                get { return (decimal)this[this.tabla.CODAREAEDUCATIVA_OColumn]; }
                set { this[this.tabla.CODAREAEDUCATIVA_OColumn] = value; }
            }

            public decimal CODESTADOCIVIL_M
            {
                // Like every decimal getter in this row, CODESTADOCIVIL_M throws on DBNull, so a
                // value missing from either side of a pair has to be checked with IsNull on its
                // column before it is read.
                get { return (decimal)this[this.tabla.CODESTADOCIVIL_MColumn]; }
                set { this[this.tabla.CODESTADOCIVIL_MColumn] = value; }
            }

            public decimal CODESTADOCIVIL_O
            {
                get { return (decimal)this[this.tabla.CODESTADOCIVIL_OColumn]; }
                set { this[this.tabla.CODESTADOCIVIL_OColumn] = value; }
            }

            public decimal CODNIVELCONTRATACION_M
            {
                get { return (decimal)this[this.tabla.CODNIVELCONTRATACION_MColumn]; }
                set { this[this.tabla.CODNIVELCONTRATACION_MColumn] = value; }
            }

            public decimal CODNIVELCONTRATACION_O
            {
                get { return (decimal)this[this.tabla.CODNIVELCONTRATACION_OColumn]; }
                set { this[this.tabla.CODNIVELCONTRATACION_OColumn] = value; }
            }

            public decimal CODNIVELDICTA_M
            {
                get { return (decimal)this[this.tabla.CODNIVELDICTA_MColumn]; }
                set { this[this.tabla.CODNIVELDICTA_MColumn] = value; }
            }

            public decimal CODNIVELDICTA_O
            {
                get { return (decimal)this[this.tabla.CODNIVELDICTA_OColumn]; }
                set { this[this.tabla.CODNIVELDICTA_OColumn] = value; }
            }

            public decimal CODNIVELEDUCACION_M
            {
                get { return (decimal)this[this.tabla.CODNIVELEDUCACION_MColumn]; }
                set { this[this.tabla.CODNIVELEDUCACION_MColumn] = value; }
            }

            public decimal CODNIVELEDUCACION_O
            {
                get { return (decimal)this[this.tabla.CODNIVELEDUCACION_OColumn]; }
                set { this[this.tabla.CODNIVELEDUCACION_OColumn] = value; }
            }

            public decimal CODSITUACIONLABORAL_M
            {
                get { return (decimal)this[this.tabla.CODSITUACIONLABORAL_MColumn]; }
                set { this[this.tabla.CODSITUACIONLABORAL_MColumn] = value; }
            }

            public decimal CODSITUACIONLABORAL_O
            {
                get { return (decimal)this[this.tabla.CODSITUACIONLABORAL_OColumn]; }
                set { this[this.tabla.CODSITUACIONLABORAL_OColumn] = value; }
            }

            public string GRADO_M
            {
                // GRADO_M and GRADO_O are the only accessors cast to string; they still throw on
                // DBNull, since DBNull cannot be cast to string.
                get { return (string)this[this.tabla.GRADO_MColumn]; }
                set { this[this.tabla.GRADO_MColumn] = value; }
            }

            public string GRADO_O
            {
                get { return (string)this[this.tabla.GRADO_OColumn]; }
                set { this[this.tabla.GRADO_OColumn] = value; }
            }
        }

        public class DEPURACIONEMPLEADO_TPPRowChangeEvent : System.EventArgs
        {
            /// <summary>
            /// The row and action are set only here, because both setters are private, so an
            /// event-args instance cannot change after it is passed to handlers.
            /// </summary>
            public DEPURACIONEMPLEADO_TPPRowChangeEvent(DEPURACIONEMPLEADO_TPPRow row, DataRowAction action)
            {
                Row = row;
                Action = action;
            }

            public DEPURACIONEMPLEADO_TPPRow Row { get; private set; }

            /// <summary>
            /// The DataRowAction says what happened to the row, such as Add, Change or Delete.
            /// </summary>
            public DataRowAction Action { get; private set; }
        }
    }
}
