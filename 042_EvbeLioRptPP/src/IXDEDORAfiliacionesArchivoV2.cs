/*
 * Builds a semicolon-separated affiliations flat file for one report request and stores it through
 * HerramientasReportes. Inicializar must run first, because it stores the parameter XML, the
 * request code and the two flags that Ejecutar and ResultadoParametro read later. Ejecutar opens
 * one connection and writes a header line built from the request. It then writes one detail line
 * per qualifying appointment detail in the date range given by parameters 0 and 1, and passes the
 * zero-padded row count to SobreEscribir. When rows were found it finishes and inserts the file.
 * The request status is updated throughout, and any exception is recorded as an Error status on
 * the request.
 */
using System;
using System.Text;
using System.Data;
using System.Collections.Generic;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Keeps per-request state in fields: Inicializar sets them, and Ejecutar and
    /// ResultadoParametro read them later. The database engine comes from BaseBD through the
    /// constructor.
    /// </summary>
    public class IXDEDORAfiliacionesArchivoV2 : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using block in Ejecutar and kept as a field so the finally block can
        /// still check its state and close it.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        EVROLIN.HG.Comun.UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// Request code set by Inicializar. It goes into the header query text and into every
        /// CambiarEstado call.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// Parameter XML set by Inicializar and parsed again on every ResultadoParametro call.
        /// While it is still the empty default, LoadXml throws.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// bCterEspeciales turns on special-character replacement for each written line.
        /// bArchivoBase is passed through to file initialisation and to the final insert.
        /// </summary>
        bool bCterEspeciales, bArchivoBase;
        /// <summary>
        /// Builds the helpers from the engine handed to the base class. bdPeticion is replaced
        /// again in Inicializar.
        /// </summary>
        public IXDEDORAfiliacionesArchivoV2(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new EVROLIN.HG.Comun.UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Ignores its argument and runs the same generation as the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }
        /// <summary>
        /// Nothing is rethrown: any failure ends in the catch, which records it on the request
        /// instead of reaching the caller.
        /// </summary>
        public void Ejecutar()
        {
            #region Código Plano
            // Both codes hold the same value and are passed only to inicializarGeneracionArchivo.
            const string Codigo = "IXDEDORAfiliaciones";
            const string CodigoReporte = "IXDEDORAfiliaciones";
            #endregion
            StringBuilder sLinea;
            // Detail row counter. It drives the progress messages, the padded count passed to
            // SobreEscribir and the decision to finish and insert the file.
            decimal dRegistros = 0;
            string sSep = ";";
            string dFechaNominaA, dFechaNominaP, fechasalida, fechasalida2;

            // Line counter that only the header write passes in and updates.
            long iLinea = 0;
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    #region Establece datos generales del Archivo
                    #region Obtener CodEntidad
                    // Configuration entry 5009, read with "0" as default. At most its first five
                    // characters lead each detail line.
                    string CodEntidad = Motor.LeerConfiguracion(5009, "0");
                    #endregion

                    // Runs before any line is written, using the flag stored by Inicializar.
                    prcHerramientas.inicializarGeneracionArchivo(Codigo, CodigoReporte, bArchivoBase);
                    #endregion

                    #region Detalle
                    #region Iniciar Datos de Entrada


                    // Parameter 1 is the range end. Adding one day makes the FechaFinCreacion
                    // bound midnight of the following day, so creation timestamps during the last
                    // day still pass the BETWEEN test. Example: an end of day 31 at 00:00 gives
                    // day 1 of the next month at 00:00.
                    DateTime fechafin = DateTime.Parse(ResultadoParametro(1).ToString()).AddDays(1);

                    #endregion

                    #region DetalleTemporal
                    #region EmpresaTemporal

                    // Header query: the name of company 1, the request code and the request date
                    // as DDMMYYYY, for the current request only. The request code is concatenated
                    // into the SQL text rather than bound.
                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        sLinea = new StringBuilder();
                        cmd.CommandText = "select (select emp.empresa from empresa_tpp emp where emp.codempresa = 1) entidad, \r\n" +
                                               "                        pet.codpeticion, \r\n" +
                                               "                        to_char(pet.fecha,'DDMMYYYY') \r\n" +
                                               "                        from peticion_th pet\r\n" +
                                               "                        where pet.codpeticion = " + this.CodPeticion.ToString() + "and rownum = 1 group by pet.codpeticion, pet.fecha";
                        cmd.Connection = cnBD;
                        using (IDataReader drEmpTemp = cmd.ExecuteReader())
                        {
                            while (drEmpTemp.Read())
                            {
                                // Empties the shared builder so each header row starts from
                                // nothing.
                                sLinea.Remove(0, sLinea.Length);

                                sLinea.Append(drEmpTemp.GetValue(0)?.ToString() + sSep);
                                sLinea.Append(drEmpTemp.GetValue(1)?.ToString() + sSep);
                                sLinea.Append(drEmpTemp.GetValue(2)?.ToString() + sSep);
                                // The header ends with LPad applied to a pipe, padded to width 6
                                // with pipes, after the three semicolon-terminated fields.
                                sLinea.Append(Funcion.LPad("|", 6, '|'));

                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                                // GenerarNodoGuia gets the current reader row before its line is
                                // written, the same order the detail loop uses.
                                prcHerramientas.GenerarNodoGuia(drEmpTemp);
                                // Only the header passes the running counter and keeps the value
                                // returned.
                                iLinea = prcHerramientas.EscribirLinea(sLinea, true, true, iLinea);
                            }
                        }
                    }
                    #endregion
                    #endregion

                    #region EmpleadoTemporal

                    // This command is created on the already open connection. The header command
                    // had cnBD assigned after it was created.
                    using (IDbCommand cmd2 = Motor.CrearCommand(cnBD)) //Objeto Comando
                    {
                        // Column order is part of the contract. Rows are read by ordinal: 0 to 24,
                        // then the added columns 25 to 40, FechaCreacion at 41 and FechaMonitoreo
                        // at 42. Inserting or moving a column shifts every later index. A row
                        // qualifies only if it belongs to company 1 with novelty code 1. It must
                        // be the earliest dated detail of its appointment, excluding origin 6. Its
                        // hiring level and link type need IXDEDOR_HNICO and IXDEDOR_HVITI mappings,
                        // and its scheme must map to '1' under IXDEDOR_DESQU. It enters through any
                        // of three date tests: a start inside the range, an earlier start created
                        // inside the range, or monitoring inside the range. The inner joins to
                        // department and city on the birth city drop employees whose birth city
                        // finds no match.
                        cmd2.CommandText =

                                "Select cep.CodDepartamento CodDepartamentoEmpresa, " +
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
                                    "c.CodCargoClase, " +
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
                                    "vd.TipoReg, " +

                                    "e.codciudadnacimiento, " +
                                    "e.libreta, " +
                                    "e.libretaclase, " +
                                    "e.distrito, " +
                                    "e.direccion, " +
                                    "e.telefono, " +
                                    "e.movil, " +
                                    "e.email, " +
                                    "case when dp.codalterno is null then (select codalterno from dependencia_teo where coddependencia = DEPENDENCIAPADREXTIPO_FREO(vd.coddependencia,1) ) else dp.codalterno end  codalterno, " +
                                    "(case when eed.zona is null then (select EE1.ZONA  from ESTABLECIMIENTOEDUCATIVO_TEO EE1 where EE1.CODDEPENDENCIA = DEPENDENCIAPADREXTIPO_FREO(vd.coddependencia,1)) else eed.zona end ) zona, " +
                                    "vd.CODNIVELEDUCACION, " +
                                    "e.codetnia, " +
                                    "vd.codareaeducativa, " +
                                    "vd.codareaeducativatecnica, " +
                                    "e.codpaisnacionalidad, " +
                                    "e.codciudadnacimiento," +
                                    "d.coddepartamento, " +

                                    "v.FechaCreacion, " +
                                    "v.FechaMonitoreo " +
                                "From VinculacionDet_TPP vd " +
                                "LEFT JOIN Dependencia_teo dp " +
                                "ON vd.CodDependencia = dp.CodDependencia " +
                                "LEFT JOIN EstablecimientoEducativo_TEO eed " +
                                "ON vd.CodDependencia = eed.CodDependencia, " +
                                "Empresa_TPP ep, CargoEmpresa_TPP ce, Cargo_TPP c, Ciudad_TH cep, " +
                                "Ciudad_TH cvd, Empleado_TPP e, Vinculacion_TPP v " +
                                " LEFT JOIN Docente_TPP d " +
                                "ON d.NumVinculacion = v.NumVinculacion" +
                                ",departamento_th d, ciudad_th ci " +
                                "Where v.NumVinculacion=vd.NumVinculacion " +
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
                                "(vd.FechaIni BETWEEN " + Motor.CrearParam(cmd2, "FechaIni", System.Data.DbType.Date) + " And " + Motor.CrearParam(cmd2, "FechaFin", System.Data.DbType.Date) + ")  " +
                                "OR (vd.FechaIni < " + Motor.NombreParam("FechaIni") + " AND vd.FechaCreacion BETWEEN " + Motor.NombreParam("FechaIni") + " And " + Motor.CrearParam(cmd2, "FechaFinCreacion", System.Data.DbType.Date) + ") " +
                                "OR (v.FechaMonitoreo BETWEEN " + Motor.NombreParam("FechaIni") + " And " + Motor.NombreParam("FechaFinCreacion") + ") " +
                                ")" +
                                "AND  vd.codvinculacionnovedad=1 " +
                                "And ci.codciudad = e.codciudadnacimiento " +
                                "and ci.coddepartamento = d.coddepartamento " +
                                "Order by Apellido1,Apellido2,Nombre1,Nombre2";

                        // CrearParam registered each name once on cmd2, and the later references
                        // use NombreParam, so exactly three values are bound. Parameter 0 is the
                        // start and parameter 1 the end; each comes back as a DateTime when its
                        // TipoDato is F.
                        Motor.ValorParam(cmd2, "FechaIni", ResultadoParametro(0)); //0
                        Motor.ValorParam(cmd2, "FechaFin", ResultadoParametro(1)); //1
                        Motor.ValorParam(cmd2, "FechaFinCreacion", fechafin);

                        using (IDataReader drEmp = cmd2.ExecuteReader())
                        {
                            while (drEmp.Read())
                            {
                                // Rows are counted as they are read. The first row and every 500th
                                // row update the status, for example rows 1, 500 and 1000.
                                dRegistros += 1;

                                if (dRegistros == 1 || dRegistros % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dRegistros.ToString()); ;

                                // Column 16 (NombramientoFecha) and column 17 (PosesionFecha) are
                                // written as dd/MM/yyyy, or as empty text when null.
                                if (!drEmp.IsDBNull(16))
                                    dFechaNominaA = DateTime.Parse(drEmp.GetValue(16).ToString()).ToString("dd/MM/yyyy");
                                else
                                    dFechaNominaA = "";
                                if (!drEmp.IsDBNull(17))
                                    dFechaNominaP = DateTime.Parse(drEmp.GetValue(17).ToString()).ToString("dd/MM/yyyy");
                                else
                                    dFechaNominaP = "";


                                // Column 41 (FechaCreacion) and column 42 (FechaMonitoreo) become
                                // the last two fields of the line, formatted the same way.
                                if (!drEmp.IsDBNull(41))
                                    fechasalida = DateTime.Parse(drEmp.GetValue(41).ToString()).ToString("dd/MM/yyyy");
                                else
                                    fechasalida = string.Empty;

                                if (!drEmp.IsDBNull(42))
                                    fechasalida2 = DateTime.Parse(drEmp.GetValue(42).ToString()).ToString("dd/MM/yyyy");
                                else
                                    fechasalida2 = string.Empty;


                                // Reuses the header's builder; clearing it keeps the previous
                                // row's text out.
                                sLinea.Clear();

                                // The entity code is cut to five characters when longer. For
                                // example, 1234567 becomes 12345, while 123 stays 123.
                                sLinea.Append((CodEntidad.Length > 5 ? CodEntidad.Substring(0, 5) : CodEntidad) + sSep);
                                sLinea.Append(drEmp.GetValue(0)?.ToString() + sSep);
                                sLinea.Append(drEmp.GetValue(1)?.ToString() + sSep);
                                sLinea.Append(drEmp.GetValue(2)?.ToString() + sSep);
                                // Funcion.Substr with -3 is applied to the work-location city
                                // code, alongside the department from column 2.
                                sLinea.Append(Funcion.Substr(drEmp.GetValue(3).ToString(), -3) + sSep);
                                // AliasNumero translates a code through the named list, with an
                                // empty default.
                                sLinea.Append(Util.AliasNumero("FNPSMTIPDOC", drEmp.GetValue(4).ToString(), "") + sSep);
                                sLinea.Append(drEmp.GetValue(5)?.ToString() + sSep);
                                sLinea.Append(drEmp.GetValue(6)?.ToString() + sSep);
                                sLinea.Append(drEmp.GetValue(7)?.ToString() + sSep);
                                sLinea.Append(drEmp.GetValue(8)?.ToString() + sSep);
                                sLinea.Append(drEmp.GetValue(9)?.ToString() + sSep);
                                // The birth date is read without a null check. DBNull gives empty
                                // text, DateTime.Parse throws on it, and the catch then marks the
                                // whole request as Error.
                                sLinea.Append(DateTime.Parse(drEmp.GetValue(12).ToString()).ToString("dd/MM/yyyy") + sSep);
                                // These fields are read by name. codciudadnacimiento is selected
                                // at both 24 and 39 from the same e column, so either match yields
                                // the same value.
                                sLinea.Append(Util.AliasNumero("IXDEDOR_PAIS", drEmp["codpaisnacionalidad"].ToString(), "") + sSep);
                                sLinea.Append(drEmp["coddepartamento"].ToString() + sSep);
                                sLinea.Append(Funcion.Substr(drEmp["codciudadnacimiento"].ToString(), -3) + sSep);
                                sLinea.Append(drEmp.GetValue(13)?.ToString() + sSep);
                                // Columns 25 to 31 are copied as text; a DBNull value gives empty
                                // text through ToString.
                                sLinea.Append((drEmp.GetValue(25).ToString() == null ? "" : drEmp.GetValue(25).ToString()) + sSep);
                                sLinea.Append((drEmp.GetValue(26).ToString() == null ? "" : drEmp.GetValue(26).ToString()) + sSep);
                                sLinea.Append((drEmp.GetValue(27).ToString() == null ? "" : drEmp.GetValue(27).ToString()) + sSep);
                                sLinea.Append(Util.AliasNumero("FNPSMESTCIV", drEmp.GetValue(14).ToString(), "") + sSep);
                                sLinea.Append((drEmp.GetValue(28).ToString() == null ? "" : drEmp.GetValue(28).ToString()) + sSep);
                                sLinea.Append((drEmp.GetValue(29).ToString() == null ? "" : drEmp.GetValue(29).ToString()) + sSep);
                                sLinea.Append((drEmp.GetValue(30).ToString() == null ? "" : drEmp.GetValue(30).ToString()) + sSep);
                                sLinea.Append((drEmp.GetValue(31).ToString() == null ? "" : drEmp.GetValue(31).ToString()) + sSep);
                                // GetDecimal needs column 10 to be numeric and not null. The query
                                // already requires this level to have an IXDEDOR_HNICO mapping.
                                sLinea.Append(Util.AliasNumero("IXDEDOR_HNICO", drEmp.GetDecimal(10).ToString(), "") + sSep);
                                // Column 11 is the position class code. Nvl supplies an empty
                                // value when it is null, before the IXDEDOR_HCACL lookup.
                                sLinea.Append(Util.AliasNumero("IXDEDOR_HCACL", Funcion.Nvl(drEmp, 11, "").ToString(), "") + sSep);
                                sLinea.Append(drEmp.GetValue(15)?.ToString() + sSep);
                                sLinea.Append(dFechaNominaA + sSep);
                                sLinea.Append(dFechaNominaP + sSep);
                                sLinea.Append(Util.AliasNumero("ANEX3A1_HGRADOD", drEmp.GetValue(18).ToString(), "") + sSep);
                                // Column 32 is the dependency's alternate code, or the parent
                                // dependency's code when the query found none. "0" is written when
                                // the result is empty.
                                sLinea.Append(((drEmp.GetValue(32).ToString() != null) && (drEmp.GetValue(32).ToString() != "") ? drEmp.GetValue(32).ToString() : "0") + sSep);
                                // Zone mapping: U becomes 1, R becomes 2, and any other value,
                                // null included, becomes 3.
                                sLinea.Append((drEmp.GetValue(33).ToString() == "U" ? "1" : (drEmp.GetValue(33).ToString() == "R" ? "2" : "3")) + sSep);
                                sLinea.Append(Util.AliasNumero("R16606NIVELEDUC", drEmp.GetValue(34).ToString(), "") + sSep);
                                sLinea.Append(Util.AliasNumero("R166ETNIA", drEmp.GetValue(35).ToString(), "") + sSep);
                                sLinea.Append(Util.AliasNumero("R166AREAEDUCATIVA", drEmp.GetValue(36).ToString(), "") + sSep);
                                sLinea.Append(Util.AliasNumero("R166AREAEDTECNICA", drEmp.GetValue(37).ToString(), "") + sSep);
                                // The output order differs from the select order here: column 21,
                                // then column 19 mapped through IXDEDOR_HVITI, then column 22.
                                sLinea.Append(drEmp.GetValue(21)?.ToString() + sSep);
                                sLinea.Append(Util.AliasNumero("IXDEDOR_HVITI", drEmp.GetValue(19).ToString(), "") + sSep);
                                sLinea.Append(drEmp.GetValue(22)?.ToString() + sSep);
                                sLinea.Append(fechasalida + sSep);
                                // The last field has no trailing separator.
                                sLinea.Append(fechasalida2);

                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                                prcHerramientas.GenerarNodoGuia(drEmp);
                                // Detail lines use the overload without the line counter, so
                                // iLinea from the header is not carried forward.
                                prcHerramientas.EscribirLinea(sLinea, true, false);
                            }
                        }
                    }


                    #endregion
                    #endregion

                    #region Escribir el Numero de Registros
                    // This runs even when no rows were read, giving 000000. For example, 37 rows
                    // give 000037.
                    prcHerramientas.SobreEscribir(1, Funcion.LPad(dRegistros.ToString(), 6, '0'));
                    #endregion

                    #region Finalizar Archivo
                    // With no detail rows the file is neither finished nor inserted, yet the
                    // request still ends as Terminado below.
                    if (dRegistros > 0)
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();

                        //Guardar en Base de Datos
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    }

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // The full exception text, stack included, becomes the status message of the
                // failed request.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Reached on success and failure alike; it closes the connection only if it is
                // still reported as open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
        /// <summary>
        /// Must be called before Ejecutar. It stores the parameter XML, the request code and both
        /// flags, replaces bdPeticion, and sets the first Proceso status.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bdPeticion = new PeticionBD(Motor);
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Reloads sParamXML and takes the zero-based Param number iIndex under the first
        /// PeticionReporte's Params. Cod must parse as a decimal. A TipoDato of F yields a DateTime
        /// read exactly as yyyy/MM/dd; any other type yields the Valor text. A missing element or
        /// an index past the list gives a null node, and the next member access throws.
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
