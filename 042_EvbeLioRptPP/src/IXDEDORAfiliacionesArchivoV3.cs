/*
 * Builds a semicolon-separated affiliations flat file with one line per qualifying appointment
 * detail in the date range given by parameters 0 and 1, with no header line. Inicializar must run
 * first, because it stores the parameter XML, the request code and the flags that Ejecutar and
 * ResultadoParametro read. Ejecutar opens one connection and writes each row through
 * HerramientasReportes. It then always finishes and inserts the file, even when no row qualified,
 * and marks the request Terminado. Any exception is recorded as an Error status on the request.
 */
using System;
using System.Text;
using System.Data;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Keeps per-request state in fields: Inicializar sets them, and Ejecutar and
    /// ResultadoParametro read them later.
    /// </summary>
    public class IXDEDORAfiliacionesArchivoV3 : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using block in Ejecutar and kept as a field so the finally block can
        /// check it.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        EVROLIN.HG.Comun.UtilHG Funcion;
        UtilRptBD Util;
        long CodPeticion;
        /// <summary>
        /// Parameter XML parsed again on every ResultadoParametro call. LoadXml throws while it is
        /// still the empty default.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// bCterEspeciales turns on special-character replacement for each line. bArchivoBase goes
        /// to file initialisation and to the insert.
        /// </summary>
        bool bCterEspeciales, bArchivoBase;
        /// <summary>
        /// Builds the helpers from the engine held by BaseBD. Inicializar replaces bdPeticion
        /// again.
        /// </summary>
        public IXDEDORAfiliacionesArchivoV3(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new EVROLIN.HG.Comun.UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Ignores its argument and runs the parameterless generation.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }
        public void Ejecutar()
        {
            #region Código Plano
            // Both codes hold the same value and are passed only to inicializarGeneracionArchivo.
            const string Codigo = "IXDEDORAfiliaciones";
            const string CodigoReporte = "IXDEDORAfiliaciones";
            #endregion
            StringBuilder sLinea;
            // Detail row counter, used only for the progress messages.
            decimal dRegistros = 0;
            string sSep = ";";
            string dFechaNominaA;
            string dFechaNominaP;

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(Codigo, CodigoReporte, bArchivoBase);

                    #region Detalle
                    #region Iniciar Datos de Entrada


                    // Parameter 1 plus one day, so the creation test's upper bound is midnight
                    // after the last day. Creation timestamps during that day still pass.
                    DateTime fechafin = DateTime.Parse(ResultadoParametro(1).ToString()).AddDays(1);

                    #endregion

                    #region EmpleadoTemporal

                    // Created directly on the open connection.
                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        // Rows are read by ordinal 0 to 24, so the column order must stay as
                        // listed. A row qualifies only if it belongs to company 1 with novelty
                        // code 1. It must be the earliest dated detail of its appointment,
                        // excluding origin 6. Its hiring level and link type need mappings, and
                        // its scheme must map to '1'. It enters when its start lies in the range,
                        // or when an earlier start was created in the range. Column 11 is the
                        // company position, mapped below with IXDEDOR_HCAEM.
                        cmd.CommandText = "Select cep.CodDepartamento CodDepartamentoEmpresa, " +
                                    "(decode(ep.OrdenTerritorial,'D','000',substr(cep.CodCiudad,-3))) CodCiudadEmpresa, " +
                                    "cvd.CodDepartamento CodDepartamentoCC, " +
                                    "cvd.CodCiudad CodCiudadCC, " +
                                    "e.CodTipoDocumento, " +
                                    "e.NumDocumento, " +
                                    "e.Apellido1, " +
                                    "e.Apellido2, " +
                                    "e.Nombre1, " +
                                    "e.Nombre2, " +
                                    "vd.CodNivelContratacion, " +
                                    "vd.CodCargoEmpresa, " +
                                    "e.FechaNacimiento, " +
                                    "e.Sexo, " +
                                    "e.CodEstadoCivil, " +
                                    "v.NombramientoNumero, " +
                                    "v.NombramientoFecha, " +
                                    "v.PosesionFecha, " +
                                    "vd.Grado, " +
                                    "vd.CodVinculacionTipo, " +
                                    "d.CesantiasPagadas, " +
                                    "d.ConPasivo, " +
                                    "d.RegimenPensiones, " +
                                    "vd.TipoReg "+
                                    ", v.fechaingresoempresa " +
                                "From VinculacionDet_TPP vd, " +
                                "Empresa_TPP ep, CargoEmpresa_TPP ce, Cargo_TPP c, Ciudad_TH cep, " +
                                "Ciudad_TH cvd, Empleado_TPP e, Vinculacion_TPP v " +
                                " LEFT JOIN Docente_TPP d ON d.NumVinculacion = v.NumVinculacion" +
                                " Where v.NumVinculacion=vd.NumVinculacion " +
                                "And e.CodEmpleado=v.CodEmpleado " +
                                "And ce.CodCargoEmpresa=vd.CodCargoEmpresa " +
                                "And c.CodCargo=ce.CodCargo " +
                                "And cep.CodCiudad=ep.CodCiudad " +
                                "And cvd.CodCiudad=vd.CodCiudadUbicacionLaboral " +

                                "And ep.CodEmpresa=1 " +
                                "And ((v.Continuidad = 'N') " +
                                   "OR (v.Continuidad = 'S' AND " + Util.Funcion + "AliasNumero_FRH('CONTPRO', CAST(v.CodContinuidadMotivo AS VARCHAR2(2))) IS NOT NULL)) " +

                                "AND " + Util.Funcion + "AliasNumero_FRH('IXDEDOR_HNICO', CAST(vd.CodNivelContratacion AS VARCHAR2(3))) IS NOT NULL " +

                                "AND " + Util.Funcion + "AliasNumero_FRH('IXDEDOR_HVITI', CAST(vd.CodVinculacionTipo AS VARCHAR2(1))) IS NOT NULL " +

                                "AND " + Util.Funcion + "AliasNumero_FRH('IXDEDOR_DESQU', CAST(vd.CodEsquema AS VARCHAR2(3))) = '1' " +

                                "AND vd.FechaIni IS NOT null and vd.TipoReg IN (1,2) " +

                                "AND (vd.Origen NOT IN (6) OR vd.Origen IS NULL) " +

                                "AND vd.FechaIni = (  SELECT MIN(vde.FechaIni) " +
                                "FROM VinculacionDet_TPP vde  " +
                                "WHERE  vde.NumVinculacion = vd.NumVinculacion  " +
                                "AND vde.FechaIni IS NOT null  " +
                                "AND vde.TipoReg IN (1,2)  " +
                                "AND (vde.Origen NOT IN (6) or vde.Origen is null) " +
                                ") " +
                                "AND (  " +
                                "(vd.FechaIni BETWEEN " + Motor.CrearParam(cmd, "FechaIni", System.Data.DbType.Date) + " And " + Motor.CrearParam(cmd, "FechaFin", System.Data.DbType.Date) + ")  " +
                                "OR (vd.FechaIni < " + Motor.NombreParam("FechaIni") + " AND vd.FechaCreacion BETWEEN " + Motor.NombreParam("FechaIni") + " And " + Motor.CrearParam(cmd, "FechaFinCreacion", System.Data.DbType.Date) + ") " +
                                ")" +
                                "AND  vd.codvinculacionnovedad=1 " +
                                "Order by Apellido1,Apellido2,Nombre1,Nombre2";

                        // The parameters were registered once by CrearParam; NombreParam reuses
                        // them, so only these three values are bound.
                        Motor.ValorParam(cmd, "FechaIni", ResultadoParametro(0)); //0
                        Motor.ValorParam(cmd, "FechaFin", ResultadoParametro(1)); //1
                        Motor.ValorParam(cmd, "FechaFinCreacion", fechafin);

                        using (IDataReader drEmp = cmd.ExecuteReader())
                        {
                            
                            while (drEmp.Read())
                            {
                                // The first row and every 500th row update the request status, for
                                // example rows 1, 500 and 1000.
                                dRegistros += 1;

                                if (dRegistros == 1 || dRegistros % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dRegistros.ToString()); ;

                                // Column 16 (NombramientoFecha) is written as dd/MM/yyyy, or as
                                // empty text when null.
                                if (!drEmp.IsDBNull(16))
                                    dFechaNominaA = DateTime.Parse(drEmp.GetValue(16).ToString()).ToString("dd/MM/yyyy");
                                else
                                    dFechaNominaA = "";
                                // Column 24 is fechaingresoempresa; it fills the field that
                                // follows the appointment date. Column 17 is selected but not
                                // written.
                                if (!drEmp.IsDBNull(24))
                                    dFechaNominaP = DateTime.Parse(drEmp.GetValue(24).ToString()).ToString("dd/MM/yyyy");
                                else
                                    dFechaNominaP = "";

                                // A fresh builder per row, so nothing from the previous line
                                // carries over.
                                sLinea = new StringBuilder();
                                sLinea.Append(drEmp.GetValue(0)?.ToString() + sSep);
                                sLinea.Append(drEmp.GetValue(1)?.ToString() + sSep);
                                sLinea.Append(drEmp.GetValue(2)?.ToString() + sSep);
                                // Funcion.Substr with -3 is applied to the work-location city
                                // code.
                                sLinea.Append(Funcion.Substr(drEmp.GetValue(3).ToString(), -3) + sSep);
                                // AliasNumero translates each code through the named list, with an
                                // empty default.
                                sLinea.Append(Util.AliasNumero("FNPSMTIPDOC", drEmp.GetValue(4).ToString(), "") + sSep);
                                sLinea.Append(drEmp.GetValue(5)?.ToString() + sSep);
                                sLinea.Append(drEmp.GetValue(6)?.ToString() + sSep);
                                sLinea.Append(drEmp.GetValue(7)?.ToString() + sSep);
                                sLinea.Append(drEmp.GetValue(8)?.ToString() + sSep);
                                sLinea.Append(drEmp.GetValue(9)?.ToString() + sSep);
                                // GetDecimal needs column 10 to be numeric and not null. The query
                                // requires an IXDEDOR_HNICO mapping for this level.
                                sLinea.Append(Util.AliasNumero("IXDEDOR_HNICO", drEmp.GetDecimal(10).ToString(), "") + sSep);
                                // Nvl gives an empty value for a null company position before the
                                // lookup.
                                sLinea.Append(Util.AliasNumero("IXDEDOR_HCAEM", Funcion.Nvl(drEmp, 11, "").ToString(), "") + sSep);
                                // The birth date has no null check. DBNull gives empty text,
                                // DateTime.Parse throws on it, and the request is marked Error.
                                sLinea.Append(DateTime.Parse(drEmp.GetValue(12).ToString()).ToString("dd/MM/yyyy") + sSep);
                                sLinea.Append(drEmp.GetValue(13)?.ToString() + sSep);
                                sLinea.Append(Util.AliasNumero("FNPSMESTCIV", drEmp.GetValue(14).ToString(), "") + sSep);
                                sLinea.Append(drEmp.GetValue(15)?.ToString() + sSep);
                                sLinea.Append(dFechaNominaA + sSep);
                                sLinea.Append(dFechaNominaP + sSep);
                                // Column 18 (grade) is written as it is, without a mapping.
                                sLinea.Append(drEmp.GetValue(18)?.ToString() + sSep);
                                sLinea.Append(drEmp.GetValue(20)?.ToString() + sSep); //regimen cesantias
                                sLinea.Append(drEmp.GetValue(21)?.ToString() + sSep); // tiene pasivo pensiona
                                sLinea.Append(Util.AliasNumero("IXDEDOR_HVITI", drEmp.GetValue(19).ToString(), "") + sSep);
                                // The last field has no separator. Append takes the raw object, so
                                // a DBNull appends empty text.
                                sLinea.Append(drEmp.GetValue(22));

                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                                prcHerramientas.GenerarNodoGuia(drEmp);
                                // Each line is written after GenerarNodoGuia has received the
                                // current row.
                                prcHerramientas.EscribirLinea(sLinea, true, false);
                            }
                        }
                    }


                    #endregion
                    #endregion

                    #region Finalizar Archivo
                    //NOTA: En caso de que no existan datos generar un archivo vacio

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        // These steps run whatever the row count, so a period with no matches
                        // still produces and stores a file.
                        prcHerramientas.TerminarGeneracionArchivo();

                        //Guardar en Base de Datos
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                    // Terminado is set only when every step above succeeded. Otherwise the catch
                    // sets Error.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and its full text stored as the request's error status;
                // nothing is rethrown.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Runs on success and on failure; it closes the connection only if it is still
                // reported as open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
        /// <summary>
        /// Must run before Ejecutar. It stores the parameter XML, the request code and both flags,
        /// replaces bdPeticion, and sets the first Proceso status.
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
        /// Reparses sParamXML and takes the zero-based Param number iIndex under the first
        /// PeticionReporte's Params. Cod must be a decimal. TipoDato F yields a DateTime read
        /// exactly as yyyy/MM/dd; any other type yields the Valor text. A missing element or an
        /// index past the list leaves a null node, and the next member access throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal dCod;
            object dRes;
            string cTipoDato;
            System.Xml.XmlDocument oXMLValor = new System.Xml.XmlDocument();
            oXMLValor.LoadXml(sParamXML);
            System.Xml.XmlNode oPeticionReporte = oXMLValor.GetElementsByTagName("PeticionReporte")[0];
            System.Xml.XmlNode oParametroReporte = oPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            //Guarda del XML el codigo del parametro
            dCod = decimal.Parse(oParametroReporte.SelectSingleNode("Cod").InnerText);

            cTipoDato = oParametroReporte.SelectSingleNode("TipoDato").InnerText.ToString();

            //Dependiendo del Tipo de valor obtener la informacion
            if (cTipoDato == "F")
                dRes = DateTime.ParseExact(oParametroReporte.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                dRes = oParametroReporte.SelectSingleNode("Valor").InnerText.ToString();
            return dRes;
        }
    }
}
