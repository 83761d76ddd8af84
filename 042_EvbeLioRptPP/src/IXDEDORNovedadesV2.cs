/*
 * Builds a semicolon-separated novelty report file with one line per novelty, with no header. A
 * single query selects the novelties created between the requested start date and the day after
 * the end date, each joined to its employee and to its latest detail record. Inicializar must
 * store the parameter XML, the request code and the flags before Ejecutar runs. Ejecutar then
 * writes the lines, finishes and stores the file even when no rows were found, and records each
 * stage of the request through PeticionBD.
 */
#region Librerias
using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
#endregion

namespace EvbeLio.Rpt.PP
{
    #region Reportes a IXDEDOR
    /// <summary>
    /// Clase que proporciona la generación del archivo de novedades 
    /// </summary>
    public class IXDEDORNovedadesV2 : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
       
        //de proceso
        private EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;

        //de Bases de Datos
        private System.Data.IDbConnection cnBD;
        /// <summary>
        /// Request-state tracker; Inicializar replaces this instance and records the "Iniciando..."
        /// state.
        /// </summary>
        private PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;

        //de instancia
        private long CodPeticion;
        /// <summary>
        /// When true, each line passes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed to inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        private bool bArchivoBase; //True = archivo de base, Flase archivo para cargar en base

        // de Parametros
        private string sParamXML = "";        

        /// <summary>
        /// Builds the helpers from the engine given to the base class; the connection is opened
        /// later, in Ejecutar.
        /// </summary>
        public IXDEDORNovedadesV2(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Metodo que permite lanzar la ejecución en un Thread independiente
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(object o)
        {
            // Thread-start entry point; the argument is ignored.
            this.Ejecutar();            
        }

        /// <summary>
        /// Metodo que realiza toda la lógica de consulta y creación del archivo.
        /// </summary>
        public void Ejecutar()
        {
            string sCodReporte = "IXDEDORNovedadesV2";
            string sCodArchivo = "IXDEDORNovedadesV2";
            System.Text.StringBuilder SBCampos;
            // Counts detail rows, and is used here only for the progress messages.
            decimal iConsecutivo = 0;
            string s = ";";
            string StrfechaActo, StrfechaPosesion, StrfechaEfectoFiscal;

            try
            {                

                // The connection is held in a field so the finally block can close and dispose it.
                cnBD = Motor.CrearConnection();
                cnBD.Open();
                prcHerramientas.inicializarGeneracionArchivo(sCodReporte, sCodArchivo, bArchivoBase);

                #region Detalle
                using (System.Data.IDbCommand cmd = Motor.CrearCommand(cnBD))
                {

                    // The city code becomes "000" when the company's OrdenTerritorial is 'D';
                    // otherwise it is the last three characters of the company city. The subquery
                    // picks the latest detail record that is not of type 3 or 4, not of origin 6,
                    // and overlaps the window. Rows are kept only if their creation date falls
                    // between FechaIni and FechaFin1. FechaIni is referenced by name in the outer
                    // filter, so it must be created in the subquery text first.
                    cmd.CommandText = @"select  cep.CodDepartamento CodDepartamentoEmpresa, (decode(ep.OrdenTerritorial,'D','000',substr(cep.CodCiudad,-3))) CodCiudadEmpresa, e.CodTipoDocumento, e.NumDocumento, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, fn.CodNovedad, fn.ActoAdministrativoFecha, fn.ActoAdministrativoNumero, fn.PosesionFecha, fn.EfectosFiscalesFecha, fn.NumeroDias, fn.Grado, fn.Cargo, fn.CodDepartamento CodDepartamentoCC, fn.CodCiudad CodCiudadCC, fn.CodCausaRetiro, fn.TipoNombramientoAnterior, fn.TipoNombramientoNuevo, vd.TipoReg From VinculacionDet_TPP vd, Vinculacion_TPP v, Empleado_TPP e, Empresa_TPP ep, Ciudad_TH cep, IXDEDORNovedades_VRPP fn Where e.CodEmpleado=v.CodEmpleado And cep.CodCiudad=ep.CodCiudad And v.NumVinculacion=fn.NumVinculacion And vd.NumVinculacion=v.NumVinculacion AND AliasNumero_FRH('IXDEDOR_DESQU', CAST(vd.CodEsquema AS VARCHAR2(3))) = '1' And ep.CodEmpresa=1 AND vd.TipoReg NOT IN (3,4) AND fn.Origen NOT IN (6) AND vd.FechaIni IS NOT null and vd.FechaIni = ( SELECT MAX(vde.FechaIni) FROM VinculacionDet_TPP vde WHERE vde.NumVinculacion = vd.NumVinculacion AND vde.FechaIni IS NOT null AND vde.TipoReg NOT IN (3,4) AND vde.Origen NOT IN (6) AND vde.FechaIni <= " + Motor.CrearParam(cmd,"FechaFin",System.Data.DbType.DateTime,0) + " AND(vde.FechaFin >= " + Motor.CrearParam(cmd, "FechaIni", System.Data.DbType.DateTime, 0) + " OR vde.FechaFin IS null) ) AND fn.FechaCreacion BETWEEN " + Motor.NombreParam("FechaIni") + " And " + Motor.CrearParam(cmd, "FechaFin1", System.Data.DbType.DateTime, 0) + " Order by CodNovedad,Apellido1,Apellido2,Nombre1,Nombre2";
                    Motor.ValorParam(cmd, "FechaIni", ResultadoParametro(0));
                    Motor.ValorParam(cmd, "FechaFin", ResultadoParametro(1));
                    // The cast requires parameter 1 to have TipoDato "F". Any other type makes the
                    // cast throw, and the request then ends in Error.
                    DateTime iFechaF1 = (DateTime)ResultadoParametro(1);
                    // One day is added so creations timestamped during the end day still fall
                    // inside the BETWEEN range: end date D becomes D+1 at midnight.
                    iFechaF1 = iFechaF1.AddDays(1);
                    Motor.ValorParam(cmd, "FechaFin1", iFechaF1);

                    using (System.Data.IDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            iConsecutivo++;
                            // Reports progress every 500 rows.
                            if (iConsecutivo == 0 || iConsecutivo%500 == 0)
                                this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iConsecutivo.ToString());

                            // Dates are written as dd/MM/yyyy, and null dates become empty fields.
                            if (!dr.IsDBNull(9))
                                StrfechaActo = DateTime.Parse(dr.GetValue(9).ToString()).ToString("dd/MM/yyyy");
                            else
                                StrfechaActo = "";
                            if (!dr.IsDBNull(11))
                                StrfechaPosesion = DateTime.Parse(dr.GetValue(11).ToString()).ToString("dd/MM/yyyy");
                            else
                                StrfechaPosesion = "";
                            if (!dr.IsDBNull(12))
                                StrfechaEfectoFiscal = DateTime.Parse(dr.GetValue(12).ToString()).ToString("dd/MM/yyyy");
                            else
                                StrfechaEfectoFiscal = "";

                            SBCampos = new StringBuilder();
                            SBCampos.Append(dr.GetValue(0) + s); //CODDEPTOENT
                            SBCampos.Append(dr.GetValue(1) + s); //CODGUIAENTIDAD
                            // Document type is translated through the FNPSMTIPDOC alias table,
                            // with an empty default.
                            SBCampos.Append(Util.AliasNumero("FNPSMTIPDOC", dr.GetValue(2).ToString(),"") + s); //TIPODOC
                            SBCampos.Append(dr.GetValue(3) + s); //NUMDOCUMENTO
                            SBCampos.Append(dr.GetValue(4) + s); //PRIMER APELLIDO 
                            SBCampos.Append(dr.GetValue(5) + s); //SEGUNDO APELLIDO 
                            SBCampos.Append(dr.GetValue(6) + s); //PRIMER NOMBRE 
                            SBCampos.Append(dr.GetValue(7) + s); //SEGUNDO NOMBRE 
                            SBCampos.Append(dr.GetValue(8) + s); //CODNOVEDAD
                            SBCampos.Append(StrfechaActo + s); //FECHA ACTO
                            SBCampos.Append(dr.GetValue(10) + s); //NUMERO DEL ACTO
                            SBCampos.Append(StrfechaPosesion + s); //FECHA DE POSESION
                            SBCampos.Append(StrfechaEfectoFiscal + s); //FECHA DE EFECTOS FISCALES
                            SBCampos.Append(dr.GetValue(13) + s); //DIAS
                            SBCampos.Append(dr.GetValue(14) + s); //GRADO
                            SBCampos.Append(dr.GetValue(15) + s); //CARGO
                            SBCampos.Append(dr.GetValue(16) + s); //COD DEPARTAMENTO CC
                            // Only the last three characters of the cost-center city code are
                            // written; a null becomes empty.
                            SBCampos.Append((dr.IsDBNull(17) ? "" : Funcion.Substr(dr.GetValue(17).ToString(), -3)) + s); //COD DANE CC       
                            SBCampos.Append(dr.GetValue(18).ToString() + s); //Causa de Retiro
                            SBCampos.Append(dr.GetValue(19) + s); //Tipo Nombramiento Anterior
                            // Last field, with no trailing separator.
                            SBCampos.Append(dr.GetValue(20)); //Tipo Nombramiento Nuevo

                            if (bCterEspeciales)
                                SBCampos = prcHerramientas.ReemplazarCaracteresEspeciales(SBCampos);

                            // Called with the current row before each line is written.
                            prcHerramientas.GenerarNodoGuia(dr);
                            prcHerramientas.EscribirLinea(SBCampos, true, false, 0);
                        }

                    }
                }
                #endregion

                // Unlike the header-based variant, the file is finished and stored here even when
                // no rows were read.
                this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                this.prcHerramientas.TerminarGeneracionArchivo();

                this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                this.prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, this.CodPeticion, "TXT",null);

                this.bdPeticion.CambiarEstado(Convert.ToInt64(this.CodPeticion), enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (Exception e)
            {
                // On any failure the request is set to Error with the full exception text, and the
                // exception goes no further.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(e);
                this.bdPeticion.CambiarEstado(Convert.ToInt64(this.CodPeticion), enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes the connection if it is open and always disposes it when one was created.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
                if (cnBD != null) cnBD.Dispose();
            }

        }


        /// <summary>
        /// Writes the message as one plain line through the same writer.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            System.Text.StringBuilder SBCampos = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(SBCampos, true, false, 0);
            return;
        }

        /// <summary>
        /// Stores the values Ejecutar depends on. Without this call, LoadXml on the empty parameter
        /// string throws inside Ejecutar.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the constructor's PeticionBD and records the first state of the request.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Reparses the parameter XML on every call. Index 0 is the start date and index 1 the end
        /// date. Type "F" values are parsed from "yyyy/MM/dd", and all other types are returned as
        /// text.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            decimal pTipo;
            Object pValor;

            XmlDocument XmlDoc = new XmlDocument();
            XmlDoc.LoadXml(sParamXML);
            XmlNode XmlPeticionReporte = XmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode XmlParam = XmlPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            pTipo = decimal.Parse(XmlParam.SelectSingleNode("Cod").InnerText);
            string TipoDato = XmlParam.SelectSingleNode("TipoDato").InnerText.ToString();

            if (TipoDato == "F")
                pValor = DateTime.ParseExact(XmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                pValor = XmlParam.SelectSingleNode("Valor").InnerText.ToString();
            return pValor;
        }
    }
    #endregion
}
