/*
 * Builds the emergency checklist DataSet as one typed table plus two untyped tables. The typed
 * table sets its name, then runs InitClass between BeginInit and EndInit. Its two overrides make
 * every row it creates or loads a LISTACHEQUEOEMERGENCIA_TSSRow. The two tables added only by name
 * start with no columns and no row type of their own.
 */
using System;
using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// Lo que falta de ListaChequeoEmergenciaDs.Designer.cs, en su forma más simple: los campos de columna que
    /// InitClass e InitVars llenan, los constructores, el tipo de fila y las tablas que ListaChequeoEmergenciaBD
    /// carga por nombre.
    /// </summary>
    public partial class ListaChequeoEmergenciaDs
    {
        /// <summary>
        /// Table names inside one DataSet must be unique, so adding a second table with any of
        /// these three names throws a DuplicateNameException.
        /// </summary>
        public ListaChequeoEmergenciaDs()
        {
            DataSetName = "ListaChequeoEmergenciaDs";
            // This typed table is added first, so it is Tables[0]. The next two calls use
            // Tables.Add(string), which creates plain DataTable objects with no columns.
            Tables.Add(new LISTACHEQUEOEMERGENCIA_TSSDataTable());
            Tables.Add("LISTACHEQUEOEMERGAMENAZA_TSS");
            Tables.Add("LISTACHEQUEOEMERGBRIGA_TSS");
        }

        public partial class LISTACHEQUEOEMERGENCIA_TSSDataTable
        {
            /// <summary>
            /// These private fields hold the table's columns. LISTACHEQUEOEMERGENCIA_TSSRow is not
            /// partial and declares no properties, so row values are read and written through the
            /// DataRow indexer, by column name or DataColumn.
            /// </summary>
            private DataColumn columnCODREGISTRO;
            private DataColumn columnCODSECCIONAL;
            private DataColumn columnCODCIUDAD;
            private DataColumn columnCODEDIFICIO;
            private DataColumn columnFECHAELABORACION;
            private DataColumn columnIDENTIFICACIONDILIGENCIA;
            private DataColumn columnNOMBREDILIGENCIA;
            private DataColumn columnCORREOINFORMA;
            private DataColumn columnTIPOSEDE;
            private DataColumn columnIDENTIFICACIONRESPONSABLE;
            private DataColumn columnNOMBRERESPONSABLE;
            private DataColumn columnPERSONASLABORAN;
            private DataColumn columnVISITANTESDIA;
            private DataColumn columnCONTRATISTAS;
            private DataColumn columnJUDICANTES;
            private DataColumn columnEXISTEBOTIQUIN;
            private DataColumn columnBOTIQUINTIPOA;
            private DataColumn columnBOTIQUINTIPOB;
            private DataColumn columnBOTIQUINTIPOC;
            private DataColumn columnBOTIQUINDOTADO;
            private DataColumn columnBOTIQUINELEMENTOFALTA;
            private DataColumn columnBOTIQUINVENCIDO;
            private DataColumn columnBOTIQUINELEMENTOVENCIDO;
            private DataColumn columnEXISTEEXTINTOR;
            private DataColumn columnEXTINTORTIPOA;
            private DataColumn columnEXTINTORTIPOB;
            private DataColumn columnEXTINTORTIPOC;
            private DataColumn columnEXTINTORTIPOD;
            private DataColumn columnEXTINTORTIPOABC;
            private DataColumn columnEXTINTORTIPOBC;
            private DataColumn columnEXTINTORTIPOOTRO;
            private DataColumn columnEXTINTORSENALIZADO;
            private DataColumn columnEXTINTORCOLGADO;
            private DataColumn columnEXTINTORCOLGADOSI;
            private DataColumn columnEXTINTORCOLGADONO;
            private DataColumn columnEXISTEMEDIOAVISAR;
            private DataColumn columnCUALMEDIO;
            private DataColumn columnUBICACIONMEDIO;
            private DataColumn columnTELEFONOSENTIDADES;
            private DataColumn columnTELEFONOSSERVIDORES;
            private DataColumn columnTELEFONOSSERVIDORESOBS;
            private DataColumn columnPERSONALBRIGADISTA;
            private DataColumn columnEXISTENOTROSRECURSOS;
            private DataColumn columnCAMILLA;
            private DataColumn columnPALETA;
            private DataColumn columnINMOVILIZADORES;
            private DataColumn columnGABINETES;
            private DataColumn columnOTROSRECURSOS;
            private DataColumn columnOTROSRECURSOSCUALES;
            private DataColumn columnRUTASSENALIZADAS;
            private DataColumn columnPUNTOENCUENTRO;
            private DataColumn columnPUNTOENCUENTROCONOCEN;
            private DataColumn columnPUNTOENCUENTROMUNICIPIO;
            private DataColumn columnMAPAEVACUACION;
            private DataColumn columnSALIDASENALIZADA;
            private DataColumn columnSALIDAEVACUACION;
            private DataColumn columnCANTIDADSALIDAS;
            private DataColumn columnSALIDANORTE;
            private DataColumn columnCUALNORTE;
            private DataColumn columnSALIDASUR;
            private DataColumn columnCUALSUR;
            private DataColumn columnSALIDAORIENTE;
            private DataColumn columnCUALORIENTE;
            private DataColumn columnSALIDAOCCIDENTE;
            private DataColumn columnCUALOCCIDENTE;
            private DataColumn columnMATERIALESCONSTRUCCION;
            private DataColumn columnREFORZADA;
            private DataColumn columnTIPOREFUERZO;
            private DataColumn columnFECHACONSTRUCCION;
            private DataColumn columnFALLAENERGIA;
            private DataColumn columnRESPALDOENERGIA;
            private DataColumn columnCUALOTRORESPALDO;
            private DataColumn columnAGUASEDE;
            private DataColumn columnCAPACIDADAGUA;
            private DataColumn columnREDTELEFONICA;
            private DataColumn columnREDINTERNET;
            private DataColumn columnVIGILANCIAPRIVADA;
            private DataColumn columnCONTROLACCESO;
            private DataColumn columnVIGILANCIAPOLICIA;
            private DataColumn columnPLANESPECIFICO;
            private DataColumn columnCUALPLANESPECIFICO;
            private DataColumn columnCOMITE;
            private DataColumn columnCUALCOMITE;
            private DataColumn columnTELEFONOSENTIDADESOBS;

            /// <summary>
            /// TableName is set first, so the table already has its final name when the DataSet
            /// constructor adds it. BeginInit holds back constraint and expression checks until
            /// EndInit, so columns added in InitClass are not checked one by one as they arrive.
            /// </summary>
            public LISTACHEQUEOEMERGENCIA_TSSDataTable()
            {
                TableName = "LISTACHEQUEOEMERGENCIA_TSS";
                BeginInit();
                InitClass();
                EndInit();
            }

            /// <summary>
            /// DataTable uses this type for its typed row array, for example when Select or
            /// GetErrors returns rows. It must match the class built in NewRowFromBuilder, or
            /// building those arrays fails with a cast error.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(LISTACHEQUEOEMERGENCIA_TSSRow);
            }

            /// <summary>
            /// NewRow, ImportRow and fills such as Load or DataAdapter.Fill all build rows through
            /// this method. That is how every row in this table becomes a
            /// LISTACHEQUEOEMERGENCIA_TSSRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LISTACHEQUEOEMERGENCIA_TSSRow(builder);
            }
        }

        public class LISTACHEQUEOEMERGENCIA_TSSRow : DataRow
        {
            /// <summary>
            /// The constructor is internal and needs a DataRowBuilder, so outside code cannot
            /// create these rows directly. It gets them from the table's NewRow instead.
            /// </summary>
            internal LISTACHEQUEOEMERGENCIA_TSSRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}
