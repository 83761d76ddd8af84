/*
 * Builds the consolidated semicolon-delimited appointments file, which adds entity, birthplace,
 * contact, school and ethnicity fields to the basic appointment data. Inicializar stores the
 * request XML, request code and flags, and Ejecutar reads them through ResultadoParametro to bind
 * a date window. One query returns 43 columns per appointment; each row becomes a line written
 * through HerramientasReportes, with one StringBuilder reused for every row. After the loop the
 * row count is written back into the file. Finishing and storing happen only when at least one row
 * was produced, and request status is tracked through PeticionBD throughout.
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
    /// Class IXDEDORAfiliacionesArchivoConsolidado
    /// </summary>
    public class IXDEDORAfiliacionesArchivoConsolidado : BaseBD, IArchivosPLanos
    {
        #region Variables
        /// <summary>
        /// Generation helper shared by every step of Ejecutar, from opening the file through
        /// rewriting the count to storing it.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// A field, so the finally block can reach the connection opened inside the using.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// Filled by Inicializar; parsed afresh on each ResultadoParametro call.
        /// </summary>
        string sParamXML = "";
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates the helpers from the inherited Motor; the job itself needs Inicializar and then
        /// Ejecutar.
        /// </summary>
        public IXDEDORAfiliacionesArchivoConsolidado(Motor MotorBD)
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
        /// Overload matching a thread or callback signature; the argument is not used.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        #endregion
        #region Ejecutar
        /// <summary>
        /// Runs the consolidated export. Errors are caught, logged and recorded as the request's
        /// Error status.
        /// </summary>
        public void Ejecutar()
        {
            string sTipoID = "IXDEDORAfiliaciones";
            string sTipoDocNom = "IXDEDORAfiliaciones";
            // One builder is created for the whole run and cleared at the start of each row.
            StringBuilder stringRegistro = new StringBuilder();
            decimal iTotal = 0;
            string vTerminador = ";";
            string FechaRegistroEPS;
            string FechaRegistroFPP;
            string FechaPosesion;
            string FechaMagisterio;
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // The value of configuration 5009 (default "0") becomes the first field of
                    // every line.
                    string CodigoDaneEntidad = Motor.LeerConfiguracion(5009, "0");

                    prcHerramientas.inicializarGeneracionArchivo(sTipoID, sTipoDocNom, bArchivoBase);

                    // End parameter plus one day. For example, end day D gives midnight of D+1, so
                    // timestamps on day D pass the BETWEEN checks on FechaFinCreacion.
                    DateTime datFechaFin = DateTime.Parse(ResultadoParametro(1).ToString()).AddDays(1);

                    using (IDbCommand cnSql = Motor.CrearCommand(cnBD))
                    {
                        // Column order 0–42 is what the reader indexes rely on: 32 codalterno, 33
                        // zona, 34–37 education, ethnicity and area codes, 41 v.FechaCreacion, 42
                        // v.FechaMonitoreo. The row filter follows the earliest-detail and window
                        // rules, plus any vinculación whose FechaMonitoreo falls between FechaIni
                        // and FechaFinCreacion. The birth-city join drops employees whose
                        // codciudadnacimiento has no match in ciudad_th. When a dependency has no
                        // codalterno or zona of its own, these are taken from the parent
                        // dependency returned by DEPENDENCIAPADREXTIPO_FREO.
                        cnSql.CommandText = @"Select cep.CodDepartamento CodDepartamentoEmpresa, (decode(ep.OrdenTerritorial,'D','000',substr(cep.CodCiudad,-3))) CodCiudadEmpresa,cvd.CodDepartamento CodDepartamentoCC, cvd.CodCiudad CodCiudadCC, e.CodTipoDocumento,e.NumDocumento, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, vd.CodNivelContratacion, c.CodCargoClase,e.FechaNacimiento, e.Sexo, e.CodEstadoCivil, v.NombramientoNumero, v.NombramientoFecha,v.PosesionFecha, vd.Grado, vd.CodVinculacionTipo, d.CesantiasPagadas,d.ConPasivo, d.RegimenPensiones, vd.TipoReg, e.codciudadnacimiento, e.libreta, e.libretaclase, e.distrito, e.direccion, e.telefono, e.movil, e.email,case when dp.codalterno is null then (select codalterno from dependencia_teo where coddependencia = DEPENDENCIAPADREXTIPO_FREO(vd.coddependencia,1) ) else dp.codalterno end  codalterno,(case when eed.zona is null then (select EE1.ZONA  from ESTABLECIMIENTOEDUCATIVO_TEO EE1 where EE1.CODDEPENDENCIA = DEPENDENCIAPADREXTIPO_FREO(vd.coddependencia,1)) else eed.zona end ) zona, vd.CODNIVELEDUCACION, e.codetnia, vd.codareaeducativa, vd.codareaeducativatecnica,e.codpaisnacionalidad, e.codciudadnacimiento,d.coddepartamento,  v.FechaCreacion, v.FechaMonitoreo From VinculacionDet_TPP vd  LEFT JOIN  Dependencia_teo dp ON vd.CodDependencia = dp.CodDependencia LEFT JOIN   EstablecimientoEducativo_TEO eed ON vd.CodDependencia = eed.CodDependencia,Empresa_TPP ep,CargoEmpresa_TPP ce,Cargo_TPP c, Ciudad_TH cep,Ciudad_TH cvd,Empleado_TPP e, Vinculacion_TPP v LEFT JOIN   Docente_TPP d   ON d.NumVinculacion = v.NumVinculacion,departamento_th d, ciudad_th ci Where v.NumVinculacion=vd.NumVinculacion And e.CodEmpleado=v.CodEmpleado  And ce.CodCargoEmpresa=vd.CodCargoEmpresa And c.CodCargo=ce.CodCargo  And cep.CodCiudad=ep.CodCiudad And cvd.CodCiudad=vd.CodCiudadUbicacionLaboral And ep.CodEmpresa=1  And (    (v.Continuidad = 'N')    OR (v.Continuidad = 'S' AND " + Util.Funcion + @"AliasNumero_FRH('CONTPRO', CAST(v.CodContinuidadMotivo AS VARCHAR2(2))) IS NOT NULL)    )    And " + Util.Funcion + @"AliasNumero_FRH('IXDEDOR_HNICO', CAST(vd.CodNivelContratacion AS VARCHAR2(3))) IS NOT NULL     And " + Util.Funcion + @"AliasNumero_FRH('IXDEDOR_HVITI', CAST(vd.CodVinculacionTipo AS VARCHAR2(1))) IS NOT NULL    and " + Util.Funcion + @"AliasNumero_FRH('IXDEDOR_DESQU', CAST(vd.CodEsquema AS VARCHAR2(3))) = '1'    And vd.FechaIni IS NOT null    and vd.TipoReg IN (1,2)    AND (vd.Origen NOT IN (6) OR vd.Origen IS NULL)     and vd.FechaIni = (    SELECT MIN(vde.FechaIni) FROM VinculacionDet_TPP vde     WHERE  vde.NumVinculacion = vd.NumVinculacion     AND vde.FechaIni IS NOT null     AND vde.TipoReg IN (1,2)     AND (vde.Origen NOT IN (6) or vde.Origen is null) )    AND  ((vd.FechaIni BETWEEN " + Motor.CrearParam(cnSql, "FechaIni", DbType.Date) + @"     And " + Motor.CrearParam(cnSql, "FechaFin", DbType.Date) + @")     OR (vd.FechaIni < " + Motor.NombreParam("FechaIni") + @"     AND vd.FechaCreacion BETWEEN " + Motor.NombreParam("FechaIni") + @"     And " + Motor.CrearParam(cnSql, "FechaFinCreacion", DbType.Date) + @") 
                OR (v.FechaMonitoreo BETWEEN " + Motor.NombreParam("FechaIni") + @" And " + Motor.NombreParam("FechaFinCreacion") + @") 
                )" + "AND  vd.codvinculacionnovedad=1 And ci.codciudad = e.codciudadnacimiento and ci.coddepartamento = d.coddepartamento  Order by Apellido1,Apellido2,Nombre1,Nombre2";

                        // FechaIni and FechaFinCreacion are each created once with CrearParam and
                        // reused by name, including in the FechaMonitoreo range, so three values
                        // cover every placeholder.
                        Motor.ValorParam(cnSql, "FechaIni", ResultadoParametro(0));
                        Motor.ValorParam(cnSql, "FechaFin", ResultadoParametro(1));
                        Motor.ValorParam(cnSql, "FechaFinCreacion", datFechaFin);
                    
                        using (IDataReader dr = cnSql.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                iTotal++;

                                // Status update on the first row and every 500th row after it.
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
                                //2
                                if (!dr.IsDBNull(41))
                                    FechaPosesion = DateTime.Parse(dr.GetValue(41).ToString()).ToString("dd/MM/yyyy");
                                else
                                    FechaPosesion = string.Empty;
                                //3
                                if (!dr.IsDBNull(42))
                                    FechaMagisterio = DateTime.Parse(dr.GetValue(42).ToString()).ToString("dd/MM/yyyy");
                                else
                                    FechaMagisterio = string.Empty;

                                //Genera Linea
                                stringRegistro.Clear();

                                // Entity code cut to at most five characters: "1234567" becomes
                                // "12345", while the default "0" is written as "0".
                                stringRegistro.Append((CodigoDaneEntidad.Length > 5 ? CodigoDaneEntidad.Substring(0, 5) : CodigoDaneEntidad) + vTerminador);
                                stringRegistro.Append(dr.GetValue(0)?.ToString() + vTerminador); //0. Codigo departamento de la Empresa
                                stringRegistro.Append(dr.GetValue(1)?.ToString() + vTerminador); //1. Codigo del municipio de la Empresa
                                stringRegistro.Append(dr.GetValue(2)?.ToString() + vTerminador); //2. Codigo del departamento de la sede admin del trabajador
                                // Substr with -3 on the worksite city, as the query does for the
                                // company city with substr(…,-3).
                                stringRegistro.Append(Funcion.Substr(dr.GetValue(3).ToString(), -3) + vTerminador); ; //3. Codigo del municipio de la sede admin del trabajador
                                stringRegistro.Append(Util.AliasNumero("FNPSMTIPDOC", dr.GetValue(4).ToString(), "") + vTerminador); //4. Codigo del Tipo de documento de identificacion del fondo del empleado o docente
                                stringRegistro.Append(dr.GetValue(5)?.ToString() + vTerminador); //5. Documento de identificacion del Fondo del empleado o docente
                                stringRegistro.Append(dr.GetValue(6)?.ToString() + vTerminador); //6. Primer apellido del trabajador
                                stringRegistro.Append(dr.GetValue(7)?.ToString() + vTerminador); //7. Segundo apellido del trabajador
                                stringRegistro.Append(dr.GetValue(8)?.ToString() + vTerminador); //8. Primer nombre del trabajador
                                stringRegistro.Append(dr.GetValue(9)?.ToString() + vTerminador); //9. Segundo nombre del trabajador
                                // After the names come the birth date (column 12), nationality
                                // through IXDEDOR_PAIS, the birth department, and the birth city
                                // shortened with Substr -3.
                                stringRegistro.Append(DateTime.Parse(dr.GetValue(12).ToString()).ToString("dd/MM/yyyy") + vTerminador);
                                // These three fields are read by column name rather than ordinal.
                                stringRegistro.Append(Util.AliasNumero("IXDEDOR_PAIS", ((System.Data.IDataRecord)dr)["codpaisnacionalidad"].ToString(), "") + vTerminador);
                                stringRegistro.Append(((System.Data.IDataRecord)dr)["coddepartamento"].ToString() + vTerminador);
                                stringRegistro.Append(Funcion.Substr(((System.Data.IDataRecord)dr)["codciudadnacimiento"].ToString(), -3) + vTerminador);
                                stringRegistro.Append(dr.GetValue(13)?.ToString() + vTerminador); //13. Codigo del Sexo del trabajador
                                // Columns 25–27 (libreta, libretaclase, distrito) are written as
                                // plain text.
                                stringRegistro.Append((dr.GetValue(25).ToString() == null ? "" : dr.GetValue(25).ToString()) + vTerminador);
                                stringRegistro.Append((dr.GetValue(26).ToString() == null ? "" : dr.GetValue(26).ToString()) + vTerminador);
                                stringRegistro.Append((dr.GetValue(27).ToString() == null ? "" : dr.GetValue(27).ToString()) + vTerminador);

                                // Marital status alias comes between the military-card fields and
                                // the contact fields (columns 28–31).
                                stringRegistro.Append(Util.AliasNumero("FNPSMESTCIV", dr.GetValue(14).ToString(), "") + vTerminador);
                                // Address, phone, mobile and email, columns 28–31.
                                stringRegistro.Append((dr.GetValue(28).ToString() == null ? "" : dr.GetValue(28).ToString()) + vTerminador);
                                stringRegistro.Append((dr.GetValue(29).ToString() == null ? "" : dr.GetValue(29).ToString()) + vTerminador);
                                stringRegistro.Append((dr.GetValue(30).ToString() == null ? "" : dr.GetValue(30).ToString()) + vTerminador);
                                stringRegistro.Append((dr.GetValue(31).ToString() == null ? "" : dr.GetValue(31).ToString()) + vTerminador);


                                // Contract level and post class follow the contact fields here.
                                // The post class comes from Cargo_TPP.CodCargoClase through
                                // IXDEDOR_HCACL, not from the company post.
                                stringRegistro.Append(Util.AliasNumero("IXDEDOR_HNICO", dr.GetDecimal(10).ToString(), "") + vTerminador); //10 Codigo nivel de contratacion
                                stringRegistro.Append(Util.AliasNumero("IXDEDOR_HCACL", Funcion.Nvl(dr, 11, "").ToString(), "") + vTerminador); //11 Codigo clase de cargo desempeñado en la IE
                                // Appointment number, then the precomputed appointment and
                                // possession dates, which are "" when null.
                                stringRegistro.Append(dr.GetValue(15)?.ToString() + vTerminador); //15.Llave, numero unico del nombramiento
                                stringRegistro.Append(FechaRegistroEPS + vTerminador); //16 Fecha del nombramiento
                                stringRegistro.Append(FechaRegistroFPP + vTerminador); //17 Fecha de posesion
                                // Grade is written as its alias in ANEX3A1_HGRADOD.
                                stringRegistro.Append(Util.AliasNumero("ANEX3A1_HGRADOD", dr.GetValue(18).ToString(), "") + vTerminador); //18. Grado del empleado o docente
                                // An empty codalterno, which includes a null column, is written as
                                // "0".
                                stringRegistro.Append((((dr.GetValue(32).ToString() != null) && dr.GetValue(32).ToString() != "") ? dr.GetValue(32).ToString() : "0") + vTerminador); //Codigo Dependencia
                                // Example: zona "U" gives 1, "R" gives 2, and any other value,
                                // including null or empty, gives 3.
                                stringRegistro.Append((dr.GetValue(33).ToString() == "U" ? "1" : dr.GetValue(33).ToString() == "R" ? "2" : "3") + vTerminador); //Consolidacion Zona ie. Rural (2), Urbana (1) Privada (3)
                                // Education level, ethnicity and the two area codes are each
                                // mapped through their own alias list, with "" passed as the third
                                // argument.
                                stringRegistro.Append(Util.AliasNumero("R16606NIVELEDUC", dr.GetValue(34).ToString(), "") + vTerminador); //Nivel educativo EDUCACION_FORMAL_IE(1), PREESCOLAR(2), BASICA_PRIMARIA(3), BASICA_SECUNDARIA(4), MEDIA(5), OTROS(6)
                                stringRegistro.Append(Util.AliasNumero("R166ETNIA", dr.GetValue(35).ToString(), "") + vTerminador); //Etnia(Indigenas=1, Rom=2, Raizales=3, Afrodescendientes=4)
                                stringRegistro.Append(Util.AliasNumero("R166AREAEDUCATIVA", dr.GetValue(36).ToString(), "") + vTerminador); //Area Bilinguismo recurso humano etnoeducacion(GENERAL=1, BILINGÜE=2)
                                stringRegistro.Append(Util.AliasNumero("R166AREAEDTECNICA", dr.GetValue(37).ToString(), "") + vTerminador); //Area Tecnica Recurso Humano Etnoeducacion(COMERCIAL Y DE SERVICIOS Y EMPRESARIAL=1, INDUSTRIAL =2, AGROPECUARIO=3, CONTABLES Y FINANCIEROS =4, INVESTIGACION=5, OTROS=6)
                                // Output order here is column 21, then the linkage-type alias from
                                // column 19, then column 22.
                                stringRegistro.Append(dr.GetValue(21)?.ToString() + vTerminador); //21. Informa pasivo pensional sustitutivo
                                stringRegistro.Append(Util.AliasNumero("IXDEDOR_HVITI", dr.GetValue(19).ToString(), "") + vTerminador); //19. Tipo de vinculación
                                stringRegistro.Append(dr.GetValue(22) + vTerminador); //22. Regimen de pensiones
                                // FechaPosesion holds column 41, v.FechaCreacion, formatted
                                // dd/MM/yyyy or empty when null.
                                stringRegistro.Append(FechaPosesion + vTerminador); //Fecha de creacion de la vinculacion
                                // FechaMagisterio holds column 42, v.FechaMonitoreo; as the last
                                // field it has no terminator after it.
                                stringRegistro.Append(FechaMagisterio); //Fecha de monitoreo de la vinculacion


                                // Applied to the complete line; the builder it returns is the one
                                // cleared and reused on the next row.
                                if (bCterEspeciales)
                                    stringRegistro = prcHerramientas.ReemplazarCaracteresEspeciales(stringRegistro);

                                // Takes the reader while it is still on this row, before the line
                                // is written.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(stringRegistro, true);
                            }
                        }
                    }



                    //-----Actualizar conteo detalle en registro control
                    prcHerramientas.SobreEscribir(1, Funcion.LPad(iTotal.ToString(), 6, '0'));

                    // The count rewrite just above runs even for zero rows, writing six padded
                    // digits (for example 1234 gives "001234", and 0 gives "000000"). With no
                    // rows, the file is neither finished nor stored, but the request is still
                    // marked Terminado below.
                    if (iTotal > 0)
                    {
                        //-----Termina archivo
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        // Generation must be finished before InsertarArchivoPlano stores the file
                        // as TXT under CodPeticion.
                        prcHerramientas.TerminarGeneracionArchivo();

                        //-----Inserta archivo base de datos
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    }

                    // Reached whether or not a file was stored, as long as nothing threw.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Logs the exception and records its full text as the request's Error status.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only if it is still open after the using block.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        #endregion

        #region Inicializar
        /// <summary>
        /// Required before Ejecutar, because it sets the request XML, code and flags. Without it,
        /// the empty XML makes ResultadoParametro throw and the error is recorded against request
        /// 0.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Replaces the constructor's status writer and marks the request as in process.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion

        #region ResultadoParametro
        /// <summary>
        /// Reads parameter iIndex, counted from zero, from the first PeticionReporte/Params list.
        /// TipoDato "F" yields a DateTime parsed with yyyy/MM/dd; any other type yields the Valor
        /// text.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal Codigo;
            object valor;
            string TipoDato;

            XmlDocument xmlParam = new XmlDocument();
            xmlParam.LoadXml(sParamXML);

            XmlNode Node = xmlParam.GetElementsByTagName("PeticionReporte")[0];
            // Index 0 is the start date and 1 the end date; a higher index than the list holds, or
            // a missing Params node, throws.
            XmlNode nodeParam = Node.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal, or the call throws before Valor is read.
            Codigo = decimal.Parse(nodeParam.SelectSingleNode("Cod").InnerText);
            TipoDato = nodeParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // With TipoDato "F", Valor must match yyyy/MM/dd exactly; it is parsed with a null
            // format provider.
            if (TipoDato == "F")
                valor = DateTime.ParseExact(nodeParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                valor = nodeParam.SelectSingleNode("Valor").InnerText.ToString();

            return valor;
        }
        #endregion
    }
}
