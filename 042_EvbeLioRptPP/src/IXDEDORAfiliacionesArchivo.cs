/*
 * Builds a semicolon-delimited text file of personnel appointments whose first detail record falls
 * in a requested date window, then stores that file against a report request. Inicializar must run
 * first: it keeps the request XML, the request code and two flags in fields that Ejecutar and
 * ResultadoParametro read later. Ejecutar reads its start and end dates from that XML, runs one of
 * two queries depending on configuration 6424, and turns each row into a line of 23 fields through
 * HerramientasReportes. It then finishes the file and stores it. Request status is updated through
 * PeticionBD at start, during progress, on completion and on error.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Xml;
using System.Data;
using System.Text;


namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Class IXDEDORAfiliacionesArchivo
    /// </summary>
    public class IXDEDORAfiliacionesArchivo : BaseBD, IArchivosPLanos
    {
        #region Variables
        /// <summary>
        /// File-generation helper used for the whole run: Ejecutar opens generation, writes every
        /// line through it, then finishes and stores the file, so one instance must live across
        /// those calls.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field rather than a local so the finally block in Ejecutar can still see and
        /// close it.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Status writer for the request; Inicializar replaces the one built in the constructor.
        /// </summary>
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// Empty until Inicializar sets it; ResultadoParametro parses it again on every call.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Set only by Inicializar; every status update and the stored file are keyed by it, so it
        /// stays 0 if Inicializar was never called.
        /// </summary>
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;
        #endregion

        #region Constructor
        /// <summary>
        /// Builds the helpers from the inherited Motor; no query runs and no status is written
        /// until Inicializar and Ejecutar are called.
        /// </summary>
        public IXDEDORAfiliacionesArchivo(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        #endregion

        #region ThreadStart
        /// <summary>
        /// Object-taking overload so the job can be started on a thread or pool callback; the
        /// argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        #endregion
        #region Ejecutar
        /// <summary>
        /// Runs the whole job: one query, one line per row in surname and name order, then finish,
        /// store and mark as done. Any exception is caught, logged and written to the request as an
        /// Error status instead of being rethrown.
        /// </summary>
        public void Ejecutar()
        {
            string sTipoID      = "IXDEDORAfiliaciones";
            string sTipoDocNom  = "IXDEDORAfiliaciones";
            StringBuilder stringRegistro;
            decimal iTotal = 0;
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Must come before any EscribirLinea call; bArchivoBase is passed on here and
                    // again when the file is stored.
                    prcHerramientas.inicializarGeneracionArchivo(sTipoID, sTipoDocNom, bArchivoBase);
                    string vTerminador = ";";
                    string FechaRegistroEPS;
                    string FechaRegistroFPP;

                    // One day is added to the end parameter. For example, an end parameter of day
                    // D becomes midnight of D+1, so creation timestamps at any time on day D still
                    // fall inside the BETWEEN used for FechaFinCreacion.
                    DateTime datFechaFin = DateTime.Parse(ResultadoParametro(1).ToString()).AddDays(1);

                    using (IDbCommand cnSql = Motor.CrearCommand(cnBD))
                    {

                        // When configuration 6424 reads "S", a query with extra regime joins is
                        // used. Both queries select the same first 24 columns in the same order,
                        // so the ordinal reads below work with either.
                        if (Motor.LeerConfiguracion(6424, "N") == "S")
                        {
                            // The INNER JOINs to the pension and severance regime tables run on
                            // Docente_TPP columns. A vinculación with no matching Docente_TPP row,
                            // or with regime codes that have no match, therefore drops out of this
                            // variant, even though the LEFT JOIN alone would keep it.
                            cnSql.CommandText = @"Select cep.CodDepartamento CodDepartamentoEmpresa, (decode(ep.OrdenTerritorial,'D','000',substr(cep.CodCiudad,-3))) CodCiudadEmpresa, 
                                    cvd.CodDepartamento CodDepartamentoCC, cvd.CodCiudad CodCiudadCC, e.CodTipoDocumento,
                                    e.NumDocumento, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, vd.CodNivelContratacion, vd.CodCargoEmpresa,
                                    e.FechaNacimiento, e.Sexo, e.CodEstadoCivil, v.NombramientoNumero, v.NombramientoFecha,
                                    v.PosesionFecha, vd.Grado, vd.CodVinculacionTipo, d.CesantiasPagadas,
                                    d.ConPasivo, d.RegimenPensiones, vd.TipoReg
                                    , rp.REGIMENPENSIONES, rc.REGIMENCESANTIASFG, d.CONPASIVOFMG
                                    From VinculacionDet_TPP vd, Empresa_TPP ep, CargoEmpresa_TPP ce, Cargo_TPP c, Ciudad_TH cep,
                                    Ciudad_TH cvd ,Empleado_TPP e, Vinculacion_TPP v  LEFT JOIN   Docente_TPP d ON d.NumVinculacion = v.NumVinculacion 
                                    INNER JOIN  REGIMENPENSIONES_TPP rp ON rp.CODREGIMENPENSIONES =d.REGIMENPENSIONES  
                                    INNER JOIN  REGIMENCESANTIASFG_TPP rc ON d.CODREGIMENCESANTIASFG = rc.CODREGIMENCESANTIASFG 
                                    Where v.NumVinculacion=vd.NumVinculacion And e.CodEmpleado=v.CodEmpleado 
                                    And ce.CodCargoEmpresa=vd.CodCargoEmpresa And c.CodCargo=ce.CodCargo 
                                    And cep.CodCiudad=ep.CodCiudad And cvd.CodCiudad=vd.CodCiudadUbicacionLaboral And ep.CodEmpresa=1
                                    And (
                                        (v.Continuidad = 'N')
                                        OR (v.Continuidad = 'S' AND " + Util.Funcion + @"AliasNumero_FRH('CONTPRO', CAST(v.CodContinuidadMotivo AS VARCHAR2(2))) IS NOT NULL)
                                        ) 
                                        And " + Util.Funcion + @"AliasNumero_FRH('IXDEDOR_HNICO', CAST(vd.CodNivelContratacion AS VARCHAR2(3))) IS NOT NULL 
                                        And " + Util.Funcion + @"AliasNumero_FRH('IXDEDOR_HVITI', CAST(vd.CodVinculacionTipo AS VARCHAR2(1))) IS NOT NULL
                                        and " + Util.Funcion + @"AliasNumero_FRH('IXDEDOR_DESQU', CAST(vd.CodEsquema AS VARCHAR2(3))) = '1'
                                        And vd.FechaIni IS NOT null
                                        and vd.TipoReg IN (1,2)
                                        AND (vd.Origen NOT IN (6) OR vd.Origen IS NULL) 
                                        and vd.FechaIni = (
                                        SELECT MIN(vde.FechaIni) FROM VinculacionDet_TPP vde 
                                        WHERE  vde.NumVinculacion = vd.NumVinculacion 
                                        AND vde.FechaIni IS NOT null 
                                        AND vde.TipoReg IN (1,2) 
                                        AND (vde.Origen NOT IN (6) or vde.Origen is null) )
                                        AND  ((vd.FechaIni BETWEEN " + Motor.CrearParam(cnSql, "FechaIni", DbType.Date) + @" 
                                        And " + Motor.CrearParam(cnSql, "FechaFin", DbType.Date) + @") 
                                        OR (vd.FechaIni < " + Motor.NombreParam("FechaIni") + @" 
                                        AND vd.FechaCreacion BETWEEN " + Motor.NombreParam("FechaIni") + @" 
                                        And " + Motor.CrearParam(cnSql, "FechaFinCreacion", DbType.Date) + @") 
                                        )AND " + "  vd.codvinculacionnovedad=1 Order by Apellido1,Apellido2,Nombre1,Nombre2";
                        }
                        else
                        {
                            // A detail row is kept only if it is the earliest FechaIni among that
                            // vinculación's rows with TipoReg 1 or 2 and Origen other than 6. Its
                            // FechaIni must also lie in the window, or it must be earlier while
                            // its FechaCreacion lies in the widened window. The AliasNumero_FRH
                            // conditions keep only level and linkage-type codes that have an
                            // alias, and only schemes whose alias is '1'.
                            cnSql.CommandText = @"Select cep.CodDepartamento CodDepartamentoEmpresa, (decode(ep.OrdenTerritorial,'D','000',substr(cep.CodCiudad,-3))) CodCiudadEmpresa, 
                                    cvd.CodDepartamento CodDepartamentoCC, cvd.CodCiudad CodCiudadCC, e.CodTipoDocumento,
                                    e.NumDocumento, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, vd.CodNivelContratacion, vd.CodCargoEmpresa,
                                    e.FechaNacimiento, e.Sexo, e.CodEstadoCivil, v.NombramientoNumero, v.NombramientoFecha,
                                    v.PosesionFecha, vd.Grado, vd.CodVinculacionTipo, d.CesantiasPagadas,
                                    d.ConPasivo, d.RegimenPensiones, vd.TipoReg 
                                    From VinculacionDet_TPP vd, Empresa_TPP ep, CargoEmpresa_TPP ce, Cargo_TPP c, Ciudad_TH cep,
                                    Ciudad_TH cvd ,Empleado_TPP e, Vinculacion_TPP v  LEFT JOIN   Docente_TPP d   ON d.NumVinculacion = v.NumVinculacion 
                                    Where v.NumVinculacion=vd.NumVinculacion And e.CodEmpleado=v.CodEmpleado 
                                    And ce.CodCargoEmpresa=vd.CodCargoEmpresa And c.CodCargo=ce.CodCargo 
                                    And cep.CodCiudad=ep.CodCiudad And cvd.CodCiudad=vd.CodCiudadUbicacionLaboral And ep.CodEmpresa=1
                                    And (
                                        (v.Continuidad = 'N')
                                        OR (v.Continuidad = 'S' AND " + Util.Funcion + @"AliasNumero_FRH('CONTPRO', CAST(v.CodContinuidadMotivo AS VARCHAR2(2))) IS NOT NULL)
                                        ) 
                                        And " + Util.Funcion + @"AliasNumero_FRH('IXDEDOR_HNICO', CAST(vd.CodNivelContratacion AS VARCHAR2(3))) IS NOT NULL 
                                        And " + Util.Funcion + @"AliasNumero_FRH('IXDEDOR_HVITI', CAST(vd.CodVinculacionTipo AS VARCHAR2(1))) IS NOT NULL
                                        and " + Util.Funcion + @"AliasNumero_FRH('IXDEDOR_DESQU', CAST(vd.CodEsquema AS VARCHAR2(3))) = '1'
                                        And vd.FechaIni IS NOT null
                                        and vd.TipoReg IN (1,2)
                                        AND (vd.Origen NOT IN (6) OR vd.Origen IS NULL) 
                                        and vd.FechaIni = (
                                        SELECT MIN(vde.FechaIni) FROM VinculacionDet_TPP vde 
                                        WHERE  vde.NumVinculacion = vd.NumVinculacion 
                                        AND vde.FechaIni IS NOT null 
                                        AND vde.TipoReg IN (1,2) 
                                        AND (vde.Origen NOT IN (6) or vde.Origen is null) )
                                        AND  ((vd.FechaIni BETWEEN " + Motor.CrearParam(cnSql, "FechaIni", DbType.Date) + @" 
                                        And " + Motor.CrearParam(cnSql, "FechaFin", DbType.Date) + @") 
                                        OR (vd.FechaIni < " + Motor.NombreParam("FechaIni") + @" 
                                        AND vd.FechaCreacion BETWEEN " + Motor.NombreParam("FechaIni") + @" 
                                        And " + Motor.CrearParam(cnSql, "FechaFinCreacion", DbType.Date) + @") 
                                        )AND " + "  vd.codvinculacionnovedad=1 Order by Apellido1,Apellido2,Nombre1,Nombre2";
                        }

                        // Parameter 0 is the start date and parameter 1 the end date. FechaIni was
                        // created once with CrearParam and is referenced again through
                        // NombreParam, so a single value serves all of its uses.
                        Motor.ValorParam(cnSql, "FechaIni", ResultadoParametro(0));
                        Motor.ValorParam(cnSql, "FechaFin", ResultadoParametro(1));
                        Motor.ValorParam(cnSql, "FechaFinCreacion", datFechaFin);

                        using (IDataReader dr = cnSql.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                iTotal++;

                                // Progress is reported on row 1 and then on every 500th row (500,
                                // 1000, …), which avoids a status write for each row.
                                if (iTotal == 1 || iTotal % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iTotal.ToString());
                                //0
                                if (!dr.IsDBNull(16))
                                    FechaRegistroEPS = DateTime.Parse(dr.GetValue(16).ToString()).ToString("dd/MM/yyyy");
                                else
                                    FechaRegistroEPS = "";
                                //1
                                if (!dr.IsDBNull(17))
                                    FechaRegistroFPP = DateTime.Parse(dr.GetValue(17).ToString()).ToString("dd/MM/yyyy");
                                else
                                    FechaRegistroFPP = "";

                                //Genera Linea
                                stringRegistro = new StringBuilder();

                                // Columns 16 and 17, the appointment and possession dates, were
                                // already formatted as dd/MM/yyyy, or left empty when null. The
                                // remaining fields are read by ordinal, so they depend on the
                                // SELECT column order.
                                stringRegistro.Append(dr.GetValue(0)?.ToString() + vTerminador); //0. Codigo departamento de la Empresa
                                stringRegistro.Append(dr.GetValue(1)?.ToString() + vTerminador); //1. Codigo del municipio de la Empresa
                                stringRegistro.Append(dr.GetValue(2)?.ToString() + vTerminador); //2. Codigo del departamento de la sede admin del trabajador
                                // Applies Substr with -3 to the worksite city code, matching the
                                // substr(…,-3) the query applies to the company city.
                                stringRegistro.Append(Funcion.Substr(dr.GetValue(3).ToString(), -3) + vTerminador); ; //3. Codigo del municipio de la sede admin del trabajador
                                // Document type and, further down, marital status are written as
                                // their alias in the FNPSMTIPDOC and FNPSMESTCIV lists, with "" as
                                // the third argument, rather than as raw codes.
                                stringRegistro.Append(Util.AliasNumero("FNPSMTIPDOC", dr.GetValue(4).ToString(), "") + vTerminador); //4. Codigo del Tipo de documento de identificacion del fondo del empleado o docente
                                stringRegistro.Append(dr.GetValue(5)?.ToString() + vTerminador); //5. Documento de identificacion del Fondo del empleado o docente
                                stringRegistro.Append(dr.GetValue(6)?.ToString() + vTerminador); //6. Primer apellido del trabajador
                                stringRegistro.Append(dr.GetValue(7)?.ToString() + vTerminador); //7. Segundo apellido del trabajador
                                stringRegistro.Append(dr.GetValue(8)?.ToString() + vTerminador); //8. Primer nombre del trabajador
                                stringRegistro.Append(dr.GetValue(9)?.ToString() + vTerminador); //9. Segundo nombre del trabajador
                                // GetDecimal needs a numeric non-null column. The query already
                                // requires an IXDEDOR_HNICO alias for this code, and an
                                // IXDEDOR_HVITI alias for the linkage type used below.
                                stringRegistro.Append(Util.AliasNumero("IXDEDOR_HNICO", dr.GetDecimal(10).ToString(), "") + vTerminador); //10 Codigo nivel de contratacion
                                // Nvl turns a null company-post code into "" before the
                                // IXDEDOR_HCAEM lookup.
                                stringRegistro.Append(Util.AliasNumero("IXDEDOR_HCAEM", Funcion.Nvl(dr, 11, "").ToString(), "") + vTerminador); //11 Codigo empleo Desempeñado en la IE
                                // Birth date, column 12, reformatted from the reader's value to
                                // dd/MM/yyyy.
                                stringRegistro.Append(DateTime.Parse(dr.GetValue(12).ToString()).ToString("dd/MM/yyyy") + vTerminador);
                                stringRegistro.Append(dr.GetValue(13)?.ToString() + vTerminador); //13. Codigo del Sexo del trabajador
                                stringRegistro.Append(Util.AliasNumero("FNPSMESTCIV", dr.GetValue(14).ToString(), "") + vTerminador);
                                stringRegistro.Append(dr.GetValue(15)?.ToString() + vTerminador); //15.Llave, numero unico del nombramiento
                                stringRegistro.Append(FechaRegistroEPS + vTerminador); //16 Fecha del nombramiento
                                stringRegistro.Append(FechaRegistroFPP + vTerminador); //17 Fecha de posesion
                                stringRegistro.Append(dr.GetValue(18)?.ToString() + vTerminador); //18. Grado del empleado o docente
                                // Output order differs from column order here: columns 20 and 21
                                // are written before column 19, the linkage type.
                                stringRegistro.Append(dr.GetValue(20)?.ToString() + vTerminador); //20. Cesantias pagadas
                                stringRegistro.Append(dr.GetValue(21)?.ToString() + vTerminador); //21. Informa pasivo pensional sustitutivo
                                stringRegistro.Append(Util.AliasNumero("IXDEDOR_HVITI", dr.GetValue(19).ToString(), "") + vTerminador); //19. Tipo de vinculación
                                // Last field gets no terminator, so each line has 22 separators
                                // and no trailing ";". A null value appends nothing.
                                stringRegistro.Append(dr.GetValue(22)); //22. Regimen de pensiones

                                // Replacement works on the finished line and returns the builder
                                // to use from then on.
                                if (bCterEspeciales)
                                    stringRegistro = prcHerramientas.ReemplazarCaracteresEspeciales(stringRegistro);

                                // Called while the reader is still on the current row, before that
                                // row's line is written.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(stringRegistro, true);
                            }
                        }
                    }

                    //-----Termina archivo
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // Generation is finished before the file is stored, and the Terminado status
                    // is written only after storing succeeds.
                    prcHerramientas.TerminarGeneracionArchivo();

                    //-----Inserta archivo base de datos
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // Stores the file against CodPeticion with extension TXT, passing the same
                    // bArchivoBase given to inicializarGeneracionArchivo.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Logs the exception, then writes its full text as the request's Error status. A
                // failure in ResultadoParametro, the query or any row ends the run here.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // The using block already disposes the connection; this only closes it if it is
                // still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        #endregion

        #region Inicializar
        /// <summary>
        /// Must run before Ejecutar, because it supplies the request XML and code. Without it,
        /// ResultadoParametro fails on the empty XML and the error is recorded against request 0.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // A fresh status writer is created here, and the request is marked as in process
            // before Ejecutar starts.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion

        #region ResultadoParametro
        /// <summary>
        /// Returns parameter iIndex, counted from zero, from the first PeticionReporte/Params list.
        /// It gives a DateTime when TipoDato is "F" and the raw text otherwise. An index past the
        /// last Param, or a missing child node, ends in an exception.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal Codigo;
            object valor;
            string TipoDato;

            XmlDocument xmlParam = new XmlDocument();
            xmlParam.LoadXml(sParamXML);

            XmlNode Node = xmlParam.GetElementsByTagName("PeticionReporte")[0];
            // Index 0 holds the start date and index 1 the end date, as Ejecutar reads them.
            XmlNode nodeParam = Node.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must be numeric, or decimal.Parse throws, even though only TipoDato and Valor
            // shape the result.
            Codigo = decimal.Parse(nodeParam.SelectSingleNode("Cod").InnerText);
            TipoDato = nodeParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Date values must match yyyy/MM/dd exactly, parsed with a null format provider.
            if (TipoDato == "F")
                valor = DateTime.ParseExact(nodeParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                valor = nodeParam.SelectSingleNode("Valor").InnerText.ToString();

            return valor;
        }
        #endregion
    }
}
