/*
 * Produces the bank's payroll transfer file with every field already formatted by the SQL query.
 * Ejecutar only joins the columns with two fixed literals. Inicializar must run first to store the
 * parameter XML, request code and flags, which ResultadoParametro then reads by position. Each
 * line may be cleaned of special characters before HerramientasReportes writes it. The request
 * ends as finished, or as failed with the exception text.
 */
using System;
using System.Text;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Xml;
namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Archivo Banco Ganadero
    /// </summary>
    public class BancoGanaderoArchivoV2 : BaseBD, IArchivosPLanos
    {
        #region Constructores e Inicializacion
        public BancoGanaderoArchivoV2(Motor MotorBD)
            : base(MotorBD)
        {            
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }
        #endregion

        #region Variables
        
        HerramientasReportes prcHerramientas;
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        /// <summary>
        /// Request whose state Inicializar and Ejecutar change; it stays zero until Inicializar
        /// sets it.
        /// </summary>
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;
        public UtilHG Funcion;
        /// <summary>
        /// Parameter XML read by ResultadoParametro, filled by Inicializar.
        /// </summary>
        String sParamXML = "";
        #endregion

        #region Ejecutar

        /// <summary>
        /// Ejecucion por el Motor de Procesos
        /// </summary>
        public void Ejecutar(object o)
        {
            // The argument is ignored; this runs the same generation as the parameterless
            // overload.
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sTipoInterface = "BancoGanaderoArchivo";
            String sNombreArchivo = "BancoGanadero";
            StringBuilder Linea;
            int iTipoArchivo = 0;

            try
            {
                // Assigned to cnBD too, so the finally block can close the same connection.
                using (IDbConnection con = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(sTipoInterface, sNombreArchivo, bArchivoBase);
                    // int.Parse throws on non-numeric text in parameter 4, sending the run to the
                    // catch block before the query runs.
                    iTipoArchivo = int.Parse(ResultadoParametro(4).ToString());

                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        int iTipoCuenta;
                        // A non-numeric parameter 6 leaves 0 here, which falls in the CASE's
                        // other-value case, so no rows come back.
                        int.TryParse(ResultadoParametro(6).ToString(), out iTipoCuenta);
                        // The CASE maps 1, 2 and 3 to that exact type and 9 to '%'. Any other
                        // value gives NULL, and LIKE NULL matches no row. Bank 13 gets '00' as the
                        // type and '0' as the account in the Nacham columns. ValorE3 is the summed
                        // net multiplied by 100 and truncated, so cents are kept: 1234.56
                        // gives 123456.
                        cmd.CommandText = @" Select nvl(AliasNumero_FRTH('BANGANTIPODOC',Emp.CodTipoDocumento),'00') as tipodocumento,
trim(Emp.NumDocumento) as NumeroDocumentoE3,
Ban.CodBanco as CodBancoE3,
LBa.NumCuenta as NumCuentaE3,
Decode(Ban.CodBanco,13,'00',Decode(LBa.TipoCuenta,'C','01','A','02','2','01','1','02')) as TipoCuentaNacham,
Decode(Ban.CodBanco,13,'0',LBa.NumCuenta) as NumCuentaNacham,
trunc(sum(SIE.SumaIngresos-SIE.SumaEgresos)*100) as ValorE3,
trim(Apellido1) || ' ' || trim(Apellido2) || ' ' || trim(Nombre1) || ' ' || trim(Nombre2) as EmpleadoE3,
Emp.Direccion as Direccion,
lpad(' ',84) as FillerE3,
'NOMINA' as ConceptoE3
From
LiquidacionBase_TCL LBa,
VinculacionDet_TPP vd,
SumaIngresosEgresos_VICL SIE,
Empleado_TPP Emp,
Banco_TH Ban
Where
LBa.NumVinculacion = SIE.NumVinculacion
And LBa.CodNomina = SIE.CodNomina
And vd.NumVinculacion = LBa.NumVinculacion
And vd.VinculacionDet = LBa.VinculacionDet
And Emp.CodEmpleado = SIE.CodEmpleado
And Ban.CodBanco = LBa.CodBanco
And LBa.TipoCuenta LIKE  (CASE
WHEN " + iTipoCuenta + @" = 1 THEN '1'
WHEN " + iTipoCuenta + @" = 2 THEN '2'
WHEN " + iTipoCuenta + @" = 3 THEN '3'
WHEN " + iTipoCuenta + @" = 9 THEN '%' END)
And LBa.CodNomina =" + Motor.CrearParam(cmd, "Liquidacion") + @"
And Ban.CodBanco =" + Motor.CrearParam(cmd, "Banco") + @"
And (LBa.TipoCuenta =" + Motor.CrearParam(cmd, "TipoCuenta") + (iTipoCuenta == 9 ? " Or 1 = 1" : "") + ")" +
@" And vd.CodCentroCosto like " + Motor.CrearParam(cmd, "CentroCosto") + @"||'%'
And Exists (
Select * From EsquemaGrupoDet_TCL EGD
Where EGD.CodEsquema = SIE.CodEsquema
And EGD.CodEsquemaGrupo =" + Motor.CrearParam(cmd, "Esquemas") + @"
)
And Exists (
Select * From GrupoProcedenciaDet_TCL GPD
Where GPD.CodProcedencia = SIE.CodProcedencia
And GPD.CodGrupoProcedencia =" + Motor.CrearParam(cmd, "Procedencias") + @"
)GROUP BY nvl(AliasNumero_FRTH('BANGANTIPODOC',Emp.CodTipoDocumento),'00'), 
trim(Emp.NumDocumento), 
Ban.CodBanco, 
LBa.NumCuenta, 
Decode(Ban.CodBanco,13,'00',Decode(LBa.TipoCuenta,'C','01','A','02','2','01','1','02')),
Decode(Ban.CodBanco,13,'0',LBa.NumCuenta),
trim(Apellido1) || ' ' || trim(Apellido2) || ' ' || trim(Nombre1) || ' ' || trim(Nombre2), 
Emp.Direccion,  
'NOMINA'
having sum(SIE.SumaIngresos-SIE.SumaEgresos) > 0";
                        // Positions are 0 payroll, 1 bank, 2 scheme group, 3 origin group, 5
                        // cost-centre prefix and 6 account type. With switch 9 the query adds Or 1
                        // = 1, so the TipoCuenta comparison no longer limits rows.
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "Banco", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(3));
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(5));
                        Motor.ValorParam(cmd, "TipoCuenta", ResultadoParametro(6));
                        cmd.Connection = cnBD;

                        using (IDataReader dr = cmd.ExecuteReader())
                        {                            
                            while (dr.Read())
                            {
                                Linea = new StringBuilder();
                                // Columns are appended as returned, with no padding, so line
                                // length follows the data; only FillerE3 has a fixed width, 84
                                // spaces from the query's lpad.
                                Linea.Append(dr["tipodocumento"]);
                                Linea.Append(dr["NumeroDocumentoE3"]);
                                // A fixed 1 between the document and the bank code.
                                Linea.Append("1");
                                Linea.Append(dr["CodBancoE3"]);
                                Linea.Append(dr["NumCuentaE3"]);
                                Linea.Append(dr["TipoCuentaNacham"]);
                                // For bank 13 the two Nacham columns hold 00 and 0 instead of the
                                // mapped type and the account.
                                Linea.Append(dr["NumCuentaNacham"]);
                                Linea.Append(dr["ValorE3"]);
                                // Twelve zeros follow the amount.
                                Linea.Append("000000000000");
                                Linea.Append(dr["EmpleadoE3"]);
                                Linea.Append(dr["Direccion"]);
                                Linea.Append(dr["FillerE3"]);
                                Linea.Append(dr["ConceptoE3"]);
                                
                                // Applied to the whole line only when Inicializar received
                                // CterEspeciales true.
                                if (bCterEspeciales) Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(Linea, true, false, 0);
                            }
                        }
                    }

                    // The file is closed after the last row, then stored as TXT before the request
                    // is marked finished.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Logged and saved on the request rather than rethrown.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes only if still open; the using block normally disposed it already.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }




        #endregion

        #region Metodos

        /// <summary>
        /// Must precede Ejecutar: it stores the XML, request code and flags and marks the request
        /// as in process.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parses the XML on every call and returns the zero-based iIndex-th Param. Type F becomes
        /// a DateTime parsed as yyyy/MM/dd, and anything else becomes the Valor text. A missing
        /// position throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal cod;
            object res;
            String tipo;
            XmlDocument pDoc = new XmlDocument();
            pDoc.LoadXml(sParamXML);
            XmlNode root = pDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode param = root.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            cod = decimal.Parse(param.SelectSingleNode("Cod").InnerText);
              tipo = param.SelectSingleNode("TipoDato").InnerText.ToString();
              if (tipo == "F")
              res = DateTime.ParseExact(param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
           else
            res = param.SelectSingleNode("Valor").InnerText.ToString();
            return res;
        }
    }
    #endregion
}
