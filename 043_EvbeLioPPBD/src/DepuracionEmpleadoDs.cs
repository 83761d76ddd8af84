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
            DataSetName = "DepuracionEmpleadoDs";
            Tables.Add(new DEPURACIONEMPLEADO_TPPDataTable());
        }

        public delegate void DEPURACIONEMPLEADO_TPPRowChangeEventHandler(object sender, DEPURACIONEMPLEADO_TPPRowChangeEvent e);

        public partial class DEPURACIONEMPLEADO_TPPDataTable
        {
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
                TableName = "DEPURACIONEMPLEADO_TPP";
                InitClass();
            }

            public event DEPURACIONEMPLEADO_TPPRowChangeEventHandler DEPURACIONEMPLEADO_TPPRowChanged;

            public event DEPURACIONEMPLEADO_TPPRowChangeEventHandler DEPURACIONEMPLEADO_TPPRowChanging;
        }

        public class DEPURACIONEMPLEADO_TPPRow : DataRow
        {
            internal DEPURACIONEMPLEADO_TPPRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class DEPURACIONEMPLEADO_TPPRowChangeEvent : System.EventArgs
        {
            public DEPURACIONEMPLEADO_TPPRowChangeEvent(DEPURACIONEMPLEADO_TPPRow row, DataRowAction action)
            {
                Row = row;
                Action = action;
            }

            public DEPURACIONEMPLEADO_TPPRow Row { get; private set; }

            public DataRowAction Action { get; private set; }
        }
    }
}
