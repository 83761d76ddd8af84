/*
 * Builds a semicolon-delimited flat file with one line per employee grouping of CESAN liquidation
 * amounts for one payroll, cost-center pattern, scheme group and origin group. Inicializar stores
 * the request XML, the request code and the flags, and Ejecutar reads its four filters back from
 * that XML by position through ResultadoParametro. Ejecutar streams the grouped query, formats
 * each row through HerramientasReportes and then stores the file against the request. PeticionBD
 * status records progress, completion or the exception text.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Xml;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    public class CesantiasDallaraArchivo : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Request whose status is updated throughout. It is set only by Inicializar.
        /// </summary>
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        /// <summary>
        /// Empty until Inicializar runs, so any ResultadoParametro call before that fails and ends
        /// the run as Error.
        /// </summary>
        private string sParamXML = "";

        public CesantiasDallaraArchivo(Motor MotorBD) : base(MotorBD) 
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Object-parameter overload for callback-style invocation. The argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs one generation. Any exception ends it with Error status and the exception text, and
        /// no file is stored.
        /// </summary>
        public void Ejecutar()
        {
            string sTipoReporte = "CesantiasDallaraArchivo";
            string sNombreArchivo = "CesantiasDallaraArchivo";
            // Unlike the comma layouts, fields here are separated by semicolons, and no delimiter
            // follows the last field.
            string sDelimitador = ";";
            string sFecIni = "";
            string sFechaLimite = "";
            string sTipoCesantia = "";
            StringBuilder sbArchivo;

            decimal dTotalRegsArchivo;
            dTotalRegsArchivo = 0;

            try
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(sTipoReporte, sNombreArchivo, bArchivoBase);

                    using (IDbCommand cmdArchivo = Motor.CrearCommand(cnBD))
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");

                        // Columns are read by ordinal: 0 document type, 1 document number, 2–3
                        // names, 4–5 surnames, 6 hiring type, 7 area, 8 department, 9 city, 10–11
                        // cost center, 12 Grado, 13 Fecha, 14 Basico, 15 summed Valor, 16–17
                        // appointment number and date, 18 OrdenTerritorial, 19 hiring level, 20
                        // alternate dependency code, 21 dependency. Only positive CESAN amounts
                        // are summed, and any payroll and hiring pair that also has a CASO concept
                        // is excluded. The dependency columns use the governing dependency when
                        // the left join finds one and the hiring's own dependency otherwise.
                        cmdArchivo.CommandText = " Select CodTipoDocumento, NumDocumento, Nombre1, Nombre2, Apellido1, Apellido2, CodVinculacionTipo, CodArea, CodDepartamento, c.CodCiudad, cc.CodCentroCosto, CentroCosto, Grado, Fecha, Basico, sum(Valor), v.posesionnumero, v.posesionfecha, ep.OrdenTerritorial, vd.CodNivelContratacion, CASE WHEN d2.codalterno IS NULL THEN dep.codalterno ELSE d2.codalterno END as CodAlternoDep, CASE WHEN d2.Dependencia IS NULL THEN dep.Dependencia ELSE d2.Dependencia END as Dependencia " +
                            "From Empleado_TPP e, VinculacionDet_TPP vd, Ciudad_TH c, CentroCosto_TPP cc, Liquidacion_TCL l, LiquidacionBase_TCL lb, Vinculacion_TPP v, Empresa_TPP ep, Dependencia_TEO dep, DependenciaGobiernaXTipo_VREO dg LEFT JOIN Dependencia_TEO d2 ON d2.CodDependencia = dg.CodDependenciaGobierna " +
                            "Where " +
                            "e.CodEmpleado=vd.CodEmpleado And c.CodCiudad=vd.CodCiudadUbicacionLaboral And cc.CodCentroCosto=vd.CodCentroCosto " +
                                "And lb.CodNomina=l.CodNomina And lb.NumVinculacion=l.NumVinculacion And vd.Numvinculacion=lb.Numvinculacion And vd.VinculacionDet=lb.VinculacionDet And v.NumVinculacion=lb.NumVinculacion " +
                                "And l.CodConcepto in('CESAN') And l.Valor>0 And vd.CodEsquema not in(1) And vd.CodVinculacionTipo not in(2) And ep.CodEmpresa=1 And l.ClaseConcepto not in('RI') " +
                                "And Not Exists(" +
                                    "  Select 'X' From Liquidacion_TCL li " +
                                    " Where li.CodNomina=l.CodNomina And li.NumVinculacion=l.NumVinculacion " +
                                    " And li.CodConcepto='CASO'" +
                                ") " +
                                "And l.CodNomina=" + Motor.CrearParam(cmdArchivo, "Liquidacion") + " And vd.CodCentroCosto like " + Motor.CrearParam(cmdArchivo, "CentroCosto") + " " +
                                "And Exists(" +
                                    "  Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp " +
                                    " Where eg.CodEsquema=vd.CodEsquema And gp.CodProcedencia=l.CodProcedencia " +
                                    " And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmdArchivo, "Esquemas") + "  " +
                                    "And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmdArchivo, "Procedencias") +
                                ") And dg.CodDependencia = vd.CodDependencia And dep.CodDependencia = dg.CodDependencia " +
                            "Group by CodTipoDocumento, NumDocumento, Nombre1, Nombre2, Apellido1, Apellido2, CodVinculacionTipo, CodArea, CodDepartamento, c.CodCiudad, cc.CodCentroCosto, CentroCosto, Grado, Fecha, Basico, v.posesionnumero, v.posesionfecha, ep.OrdenTerritorial, vd.CodNivelContratacion, CASE WHEN d2.Dependencia IS NULL THEN dep.Dependencia ELSE d2.Dependencia END, CASE WHEN d2.codalterno IS NULL THEN dep.codalterno ELSE d2.codalterno END";

                        // Positions 0 to 3 are payroll, scheme group, origin group and cost
                        // center. The cost center is compared with LIKE, so the value may carry
                        // wildcards.
                        Motor.ValorParam(cmdArchivo, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdArchivo, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(cmdArchivo, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(cmdArchivo, "CentroCosto", ResultadoParametro(3));


                        using (IDataReader dr = cmdArchivo.ExecuteReader())
                        {
                            while (dr.Read())
                            {

                                // The status is written on row 1 and then every 500th row.
                                dTotalRegsArchivo = dTotalRegsArchivo + 1;
                                if (dTotalRegsArchivo == 1 || dTotalRegsArchivo % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dTotalRegsArchivo.ToString());

                                // Decode receives OrdenTerritorial with "D" mapped to the
                                // department code, "M" mapped to the department code followed by
                                // the last three characters of the city code, and the department
                                // code as the final argument. The four-digit year of Fecha is then
                                // appended.
                                sTipoCesantia = Funcion.Decode(dr.GetValue(18), "D", dr.GetValue(8), "M", "" + dr.GetValue(8) + Funcion.Substr(dr.GetValue(9).ToString(), -3), dr.GetValue(8)).ToString();
                                sTipoCesantia = sTipoCesantia + DateTime.Parse(dr.GetValue(13).ToString()).ToString("yyyy");
                                // A null appointment date reads as empty text, so both date fields
                                // become empty. Otherwise both hold the same date as dd/MM/yyyy.
                                if (dr.GetValue(17).ToString() != "")
                                {
                                    sFechaLimite = DateTime.Parse(dr.GetValue(17).ToString()).ToString("dd/MM/yyyy");
                                    sFecIni = DateTime.Parse(dr.GetValue(17).ToString()).ToString("dd/MM/yyyy");
                                }
                                else
                                {
                                    sFechaLimite = "";
                                    sFecIni = "";
                                }

                                sbArchivo = new StringBuilder();
                                sbArchivo.Append(sTipoCesantia + sDelimitador);
                                // The current date is taken for each row, so the field reflects
                                // the moment each line is built.
                                sbArchivo.Append(DateTime.Now.ToString("dd/MM/yyyy") + sDelimitador);
                                // Document type, hiring type and area are written as their alias
                                // values from the CESFID lists rather than as stored codes.
                                sbArchivo.Append(Util.AliasNumero("CESFIDTIPODOC", dr.GetValue(0).ToString()) + sDelimitador);
                                sbArchivo.Append(dr.GetValue(1) + sDelimitador);
                                // Each name pair is trimmed and joined, and the result is trimmed
                                // again. An empty second name therefore leaves no trailing space.
                                sbArchivo.Append((dr.GetValue(2).ToString().Trim() + " " + dr.GetValue(3).ToString().Trim()).Trim() + sDelimitador);
                                sbArchivo.Append((dr.GetValue(4).ToString().Trim() + " " + dr.GetValue(5).ToString().Trim()).Trim() + sDelimitador);
                                sbArchivo.Append(Util.AliasNumero("CESFIDVINCTIPO", dr.GetValue(6).ToString()) + sDelimitador);
                                sbArchivo.Append(Util.AliasNumero("CESFIDAREA", dr.GetValue(7).ToString()) + sDelimitador);
                                sbArchivo.Append(dr.GetValue(8) + sDelimitador);
                                sbArchivo.Append(Funcion.Substr(dr.GetValue(9).ToString(), -3) + sDelimitador);
                                // The alternate dependency code goes through Nvl with the reader,
                                // its ordinal and its own value.
                                sbArchivo.Append(Funcion.Nvl(dr, 20, dr.GetValue(20)) + sDelimitador);
                                sbArchivo.Append(dr.GetValue(21) + sDelimitador);
                                sbArchivo.Append(dr.GetValue(12) + sDelimitador);
                                sbArchivo.Append(DateTime.Parse(dr.GetValue(13).ToString()).ToString("yyyy") + sDelimitador);
                                sbArchivo.Append(dr.GetValue(14) + sDelimitador);
                                // The summed Valor is written as the reader returns it, with no
                                // padding or truncation.
                                sbArchivo.Append(dr.GetValue(15) + sDelimitador);
                                sbArchivo.Append(dr.GetValue(16) + sDelimitador);
                                sbArchivo.Append(sFecIni + sDelimitador);
                                sbArchivo.Append(sFechaLimite + sDelimitador);
                                // The hiring level closes the line with no delimiter after it.
                                sbArchivo.Append(dr.GetValue(19));

                                // The replacement returns a builder that takes the place of the
                                // current one before the line is written.
                                if (bCterEspeciales) sbArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(sbArchivo);

                                // Runs while the reader still points at this row, before
                                // EscribirLinea and the next Read.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sbArchivo, true, false);
                            }
                        }
                    }

                    // The file must be closed before InsertarArchivoPlano stores it as TXT for the
                    // request.
                    prcHerramientas.TerminarGeneracionArchivo();

                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes the connection only if it is still open after the using block.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }


        /// <summary>
        /// Must be called before Ejecutar. It stores the XML, the request code and both flags, and
        /// it sets the status to "Iniciando...", which Ejecutar then sets again.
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
        /// Reparses sParamXML on each call and returns the Valor of the Param at position iIndex.
        /// Type F values must be in yyyy/MM/dd form and come back as DateTime; all others come back
        /// as text.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object xValor;
            string sTipoDato;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);

            XmlNode xnPeticionReporte = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xnParam = xnPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal or the call throws, although only Valor is returned.
            iCod = decimal.Parse(xnParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xnParam.SelectSingleNode("TipoDato").InnerText.ToString();

            if (sTipoDato == "F")
                xValor = DateTime.ParseExact(xnParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                xValor = xnParam.SelectSingleNode("Valor").InnerText.ToString();


            return xValor;
        }
    }
}
