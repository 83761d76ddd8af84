/*
 * Builds a semicolon-separated plain-text report of pensioners and their linked beneficiaries for
 * one report request, filtered by a pensioner state code read from the request parameters. The
 * caller runs Inicializar first, which stores the request code and flags and deserializes the
 * PeticionReporte object. Ejecutar then opens a connection and starts the file through
 * HerramientasReportes. It writes the header from ConstruirEncabezado, runs the query set up by
 * PrepararSentenciaPrincipal, and writes one line per result row. Finally it closes and stores the
 * file, moving the request through Proceso and Terminado states via PeticionBD, or recording Error
 * if anything throws.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Fields set by Inicializar (request code, flags, parsed request) are read later by Ejecutar,
    /// so an instance carries the state of one request between the two calls.
    /// </summary>
    public class SabanaPensionadosNomina : BaseBD, IArchivosPLanos
    {


        //---------------
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field rather than a local so the finally block in Ejecutar can still reach it
        /// after the using block or after a failure.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Created in the constructor and replaced in Inicializar. Every state change and the catch
        /// block in Ejecutar go through it.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Stays null until Inicializar runs. Ejecutar reads its first parameter inside the try, so
        /// running Ejecutar without Inicializar ends in the catch block.
        /// </summary>
        private PeticionReporte oPeticionReporte;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Request identifier used for every state change and as the key when the finished file is
        /// inserted.
        /// </summary>
        private Int64 CodPeticion;
        /// <summary>
        /// When true, the header and each data line pass through ReemplazarCaracteresEspeciales
        /// before being written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both when the file is started and when it is inserted, so both calls see the same
        /// value for one run.
        /// </summary>
        private bool bArchivoBase;
        //Campos
        private string sParamXML = "";
        private string sReemplazo = "";
        /// <summary>
        /// Appended after every header name and every value, including the last one, so each line
        /// ends with a trailing ";". For example, three values "S", "", "1" become "S;;1;".
        /// </summary>
        private string sSeparador = ";";

        #region Constructores
        /// <summary>
        /// Motor comes from BaseBD. The tools and request helpers are built on the same engine as
        /// the queries.
        /// </summary>
        public SabanaPensionadosNomina(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        #endregion

        /// <summary>
        /// Ignores its argument and runs the parameterless overload, so it fits callers that pass a
        /// single object.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Returns the 74 column names joined by the separator, in the same order as the SELECT
        /// aliases. Ejecutar writes values by ordinal 0 to 73, so adding, removing or reordering a
        /// name here without the same change in the query shifts every later column under the wrong
        /// heading.
        /// </summary>
        private string ConstruirEncabezado()
        {
            string sSQL = "";
            //------------------------
            sSQL = "NUEVO PENSIONADO" + sSeparador;
            sSQL += "CODENTIDAD" + sSeparador;
            sSQL += "ENTIDAD" + sSeparador;
            sSQL += "FECHA SOLICITUD" + sSeparador;
            sSQL += "RADICADO" + sSeparador;
            sSQL += "FECHA RADICADO" + sSeparador;
            sSQL += "TIPO DOCUMENTO DOC" + sSeparador;
            sSQL += "NUMDOCUMENTO DOC" + sSeparador;
            sSQL += "PRIMER NOMBRE DOC" + sSeparador;
            sSQL += "SEGUNDO NOMBRE DOC" + sSeparador;
            sSQL += "PRIMER APELLIDO DOC" + sSeparador;
            sSQL += "SEGUNDO APELLIDO DOC" + sSeparador;
            sSQL += "TELEFONO DOC" + sSeparador;
            sSQL += "DIRECCION DOC" + sSeparador;
            sSQL += "DEPARTAMENTO DOC" + sSeparador;
            sSQL += "MUNICIPIO DOC" + sSeparador;
            sSQL += "CORREO DOC" + sSeparador;
            sSQL += "VINCULACION DOC" + sSeparador;
            sSQL += "REGIMEN PENSION DOC" + sSeparador;
            sSQL += "FECHA STATUS DOC" + sSeparador;
            sSQL += "FECHA EFECTIVIDAD DOC" + sSeparador;
            sSQL += "CODPRESTACION DOC" + sSeparador;
            sSQL += "TIPO PRESTACION DOC" + sSeparador;
            sSQL += "SUBTIPO PRESTACION DOC" + sSeparador;
            sSQL += "TIPO TRAMITE" + sSeparador;
            sSQL += "NUMERO RESOLUCION" + sSeparador;
            sSQL += "FECHA RESOLUCION" + sSeparador;
            sSQL += "FECHA FALLECIMIENTO DOC" + sSeparador;
            sSQL += "FECHA RETIRO DOC" + sSeparador;
            sSQL += "VALOR MESADA DOC" + sSeparador;
            sSQL += "ESTADO PRESTACION" + sSeparador;
            sSQL += "TIPO DOCUMENTO REP" + sSeparador;
            sSQL += "NUMDOCUMENTO REP" + sSeparador;
            sSQL += "PRIMER NOMBRE REP" + sSeparador;
            sSQL += "SEGUNDO NOMBRE REP" + sSeparador;
            sSQL += "PRIMER APELLIDO REP" + sSeparador;
            sSQL += "SEGUNDO APELLIDO REP" + sSeparador;
            sSQL += "TIPO REPRESENTANTE" + sSeparador;
            sSQL += "TELEFONO REP" + sSeparador;
            sSQL += "DIRECCION REP" + sSeparador;
            sSQL += "DEPARTAMENTO REP" + sSeparador;
            sSQL += "MUNICIPIO REP" + sSeparador;
            sSQL += "CORREO REP" + sSeparador;
            sSQL += "FECHA FALLECIMIENTO REP" + sSeparador;
            sSQL += "FECHA NOMINA RETIRO REP" + sSeparador;
            sSQL += "VALOR MESADA REP" + sSeparador;
            sSQL += "ESTADO PRESTACION REP" + sSeparador;
            sSQL += "TIPO DOCUMENTO BEN" + sSeparador;
            sSQL += "NUMDOCUMENTO BEN" + sSeparador;
            sSQL += "PRIMER NOMBRE BEN" + sSeparador;
            sSQL += "SEGUNDO NOMBRE BEN" + sSeparador;
            sSQL += "PRIMER APELLIDO BEN" + sSeparador;
            sSQL += "SEGUNDO APELLIDO BEN" + sSeparador;
            sSQL += "EDAD BEN" + sSeparador;
            sSQL += "GENERO BEN" + sSeparador;
            sSQL += "FECHANACIMIENTO BEN" + sSeparador;
            sSQL += "PARENTESCO" + sSeparador;
            sSQL += "PORCENTAJE BEN" + sSeparador;
            sSQL += "TELEFONO BEN" + sSeparador;
            sSQL += "DIRECCION BEN" + sSeparador;

            // The beneficiary residence and e-mail columns are filled from the left-joined PB row,
            // so they come out empty when a pensioner has no beneficiary.
            sSQL += "DEPARTAMENTO BEN" + sSeparador;
            sSQL += "MUNICIPIO BEN" + sSeparador;
            sSQL += "CORREO BEN" + sSeparador;
            
            // These five headings match columns the query selects as literal NULL, so they always
            // appear empty in the file.
            sSQL += "TIPO DOCUMENTO ACRECENTA" + sSeparador;
            sSQL += "NUMDOCUMENTO ACRECENTA" + sSeparador;
            sSQL += "NOMBRE ACRECENTA" + sSeparador;
            sSQL += "PORCENTAJE ANTERIOR ACRECENTA" + sSeparador;
            sSQL += "PORCENTAJE NUEVO ACRECENTA" + sSeparador;
            
            // Also backed by literal NULL columns in the query, so the output is always empty
            // here.
            sSQL += "NUMDOCUMENTO ANTERIOR BEN" + sSeparador;
            sSQL += "NUMDOCUMENTO ACTUALIZADO BEN" + sSeparador;

            // The last four headings close the beneficiary block and match ordinals 70 to 73 in
            // Ejecutar.
            sSQL += "FECHA FALLECIMIENTO BEN" + sSeparador;
            sSQL += "FECHA RETIRO BEN" + sSeparador;
            sSQL += "VALOR MESADA BEN" + sSeparador;
            sSQL += "ESTADO PRESTACION BEN" + sSeparador;
 
            //------------------------
            return sSQL;
        }

        /// <summary>
        /// Sets the full query text on the given command and binds the single state-code parameter.
        /// The command must come from the same engine and connection, because the placeholder
        /// syntax is produced by Motor.CrearParam.
        /// </summary>
        private void PrepararSentenciaPrincipal(IDbCommand dcSel, string codEstadoPensionado)
        {

            // Each main row P must have a detail row with TIPOREG = 2. The left join adds rows
            // from the same view whose ENLACEPRINCIPAL equals P.IDENTIFICADOR and whose
            // CODPENSIONADOTIPO is 2. A pensioner with three such rows yields three lines that
            // repeat the pensioner columns. One with none yields a single line with empty
            // beneficiary columns. Several matching detail rows multiply the lines the same way.
            // DECODE maps state 1 to 'S' and anything else to 'N'. The WHERE clause fixes the
            // state, so that column is the same on every line of one run.
            dcSel.CommandText =
            @"SELECT
                DECODE(P.CODESTADOPENSIONADO, 1, 'S', 'N') NUEVO_PENSIONADO,
                NULL                                       CODENTIDAD,
                NULL                                       ENTIDAD,
                NULL                                       FECHA_SOLICITUD,
                P.NUMERORADICACIONFER                      RADICADO,
                NULL                                       FECHA_RADICADO,
                P.TIPODOCUMENTO                            TIPO_DOCUMENTO_DOC,
                P.NUMDOCUMENTO                             NUMDOCUMENTO_DOC,
                P.NOMBRE1                                  PRIMER_NOMBRE_DOC,
                P.NOMBRE2                                  SEGUNDO_NOMBRE_DOC,
                P.APELLIDO1                                PRIMER_APELLIDO_DOC,
                P.APELLIDO2                                SEGUNDO_APELLIDO_DOC,
                P.TELEFONO                                 TELEFONO_DOC,
                P.DIRECCION                                DIRECCION_DOC,
                P.DEPARTAMENTORESIDENCIA                   DEPARTAMENTO_DOC,
                P.CIUDADRESIDENCIA                         MUNICIPIO_DOC,
                P.EMAIL                                    CORREO_DOC,
                P.VINCULACIONTIPO                          VINCULACION_DOC,
                P.REGIMENPENSIONES                         REGIMEN_PENSION_DOC,
                P.FECHASTATUS                              FECHA_STATUS_DOC,
                P.FECHAEFECTIVA                            FECHA_EFECTIVIDAD_DOC,
                P.CODPRESTACION                            CODPRESTACION_DOC,
                'PENSION'                                  TIPO_PRESTACION_DOC,
                P.TIPOPRESTACION                           SUBTIPO_PRESTACION_DOC,
                NULL                                       TIPO_TRAMITE,
                P.NUMERORESOLUCION                         NUMERO_RESOLUCION,
                P.FECHARESOLUCION                          FECHA_RESOLUCION,
                P.FECHAFALLECIMIENTO                       FECHA_FALLECIMIENTO_DOC,
                P.RETIROFECHA                              FECHA_RETIRO_DOC,
                P.BASICO                                   VALOR_MESADA_DOC,
                P.VINCULACIONESTADO                        ESTADO_PRESTACION,
                P.TIPODOCUMENTO_REP                        TIPO_DOCUMENTO_REP,
                P.NUMERODOCUMENTO_REP                      NUMDOCUMENTO_REP,
                P.NOMBRE1_REP                              PRIMER_NOMBRE_REP,
                P.NOMBRE2_REP                              SEGUNDO_NOMBRE_REP,
                P.APELLIDO1_REP                            PRIMER_APELLIDO_REP,
                P.APELLIDO2_REP                            SEGUNDO_APELLIDO_REP,
                NULL                                       TIPO_REPRESENTANTE,
                NULL                                       TELEFONO_REP,
                NULL                                       DIRECCION_REP,
                NULL                                       DEPARTAMENTO_REP,
                NULL                                       MUNICIPIO_REP,
                NULL                                       CORREO_REP,
                P.FECHAFALLECIMIENTO_REP                   FECHA_FALLECIMIENTO_REP,
                NULL                                       FECHA_NOMINA_RETIRO_REP,
                NULL                                       VALOR_MESADA_REP,
                NULL                                       ESTADO_PRESTACION_REP,
                PB.TIPODOCUMENTO                           TIPO_DOCUMENTO_BEN,
                PB.NUMDOCUMENTO                            NUMDOCUMENTO_BEN,
                PB.NOMBRE1                                 PRIMER_NOMBRE_BEN,
                PB.NOMBRE2                                 SEGUNDO_NOMBRE_BEN,
                PB.APELLIDO1                               PRIMER_APELLIDO_BEN,
                PB.APELLIDO2                               SEGUNDO_APELLIDO_BEN,
                PB.EDAD                                    EDAD_BEN,
                PB.GENEROEMPLEADO                          GENERO_BEN,
                PB.FECHANACIMIENTO                         FECHANACIMIENTO_BEN,
                PB.PARENTESCO,
                PB.PORCENTAJEPARTICIPACION                 PORCENTAJE_BEN,
                PB.TELEFONO                                TELEFONO_BEN,
                PB.DIRECCION                               DIRECCION_BEN,
                PB.DEPARTAMENTORESIDENCIA                  DEPARTAMENTO_BEN,
                PB.CIUDADRESIDENCIA                        MUNICIPIO_BEN,
                PB.EMAIL                                   CORREO_BEN,
                NULL                                       TIPO_DOCUMENTO_ACRECENTA,
                NULL                                       NUMDOCUMENTO_ACRECENTA,
                NULL                                       NOMBRE_ACRECENTA,
                NULL                                       PORCENTAJE_ANTERIOR_ACRECENTA,
                NULL                                       PORCENTAJE_NUEVO_ACRECENTA,
                NULL                                       NUMDOCUMENTO_ANTERIOR_BEN,
                NULL                                       NUMDOCUMENTO_ACTUALIZADO_BEN,
                PB.FECHAFALLECIMIENTO                      FECHA_FALLECIMIENTO_BEN,
                PB.RETIROFECHA                             FECHA_RETIRO_BEN,
                PB.BASICO                                  VALOR_MESADA_BEN,
                PB.VINCULACIONESTADO                       ESTADO_PRESTACION_BEN
            FROM
                PENSIONADOINFO_VRPP P
                INNER JOIN VINCULACIONDET_TPP VD
                ON P.NUMVINCULACION = VD.NUMVINCULACION
                LEFT JOIN PENSIONADOINFO_VRPP PB
                ON P.IDENTIFICADOR = PB.ENLACEPRINCIPAL
                AND PB.CODPENSIONADOTIPO = 2
            WHERE
                VD.TIPOREG = 2 ";

            // The condition is concatenated after the trailing space of the base text. Only the
            // placeholder is placed in the SQL, and the value is bound separately.
            dcSel.CommandText += " AND P.CODESTADOPENSIONADO =   " + Motor.CrearParam(dcSel, "CodEstadoPensionado");
            // The value is bound as the string read from the request, and any conversion to the
            // column type is left to the database.
            Motor.ValorParam(dcSel, "CodEstadoPensionado", codEstadoPensionado);
        }


        /// <summary>
        /// Depends on Inicializar having set oPeticionReporte, CodPeticion and the flags. The steps
        /// run in order: read parameter, open connection, start file, header, rows, close file,
        /// insert file, mark Terminado. Any exception skips the remaining steps and marks the
        /// request as Error.
        /// </summary>
        public void Ejecutar()
        {
            // The template and output names are the same string, and both go to
            // inicializarGeneracionArchivo.
            string sNombrePlantilla = "SabanaPensionadosNomina";
            string sNombreArchivo = "SabanaPensionadosNomina";

            try
            {
                // The first request parameter is taken as the pensioner state code. It is read
                // before the connection exists, so a failure here reaches the catch with cnBD not
                // yet assigned in this run.
                String sCodEstadoPensionado = oPeticionReporte.ResultadoParametro(0).ToString();
                //---------------------------
                using (cnBD = Motor.CrearConnection())
                {
                    // The connection is opened before the file is started, so a connection failure
                    // leaves no half-started file behind.
                    cnBD.Open();

                    // Must run before any EscribirLinea call, because the header and row writes go
                    // to the file started here.
                    prcHerramientas.inicializarGeneracionArchivo(sNombrePlantilla, sNombreArchivo, bArchivoBase);

                    // One builder is reused for the header and then for every row. It is cleared
                    // at the start of each row.
                    StringBuilder sb = new StringBuilder();
                    string sTmp = "";
                    // Construimos el encabezado
                    sTmp = ConstruirEncabezado();
                    sb.Append(sTmp);
                    // The replacement returns a builder that is assigned back to sb, so later
                    // Clear and Append calls work on the returned instance.
                    if (bCterEspeciales)
                        sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                    //Escribimos el encabezado (Enviamos true para saber que es encabezado)
                    prcHerramientas.EscribirLinea(sb, true);


                    // The command is disposed before the connection because its using block is
                    // nested inside the connection's block.
                    using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
                    {
                        PrepararSentenciaPrincipal(dcSel, sCodEstadoPensionado);
                        using (IDataReader rd = dcSel.ExecuteReader())
                        {
                            // Each row read becomes exactly one line in the file. An empty result
                            // leaves a file with only the header.
                            while (rd.Read())
                            {
                                // Without this the header or the previous row would be repeated at
                                // the start of the line.
                                sb.Clear();
                                //- Convertimos el registro en una cadena separada por el caracter del parametro
                                sb.Append(rd.GetValue(0).ToString() + sSeparador);

                                // Ordinals follow the SELECT list. A DBNull value turns into an
                                // empty string, and dates and numbers are rendered with their
                                // default ToString formatting.
                                sb.Append(rd.GetValue(1).ToString() + sSeparador);

                                sb.Append(rd.GetValue(2).ToString() + sSeparador);

                                sb.Append(rd.GetValue(3).ToString() + sSeparador);

                                sb.Append(rd.GetValue(4).ToString() + sSeparador);

                                sb.Append(rd.GetValue(5).ToString() + sSeparador);

                                sb.Append(rd.GetValue(6).ToString() + sSeparador);

                                sb.Append(rd.GetValue(7).ToString() + sSeparador);

                                sb.Append(rd.GetValue(8).ToString() + sSeparador);

                                sb.Append(rd.GetValue(9).ToString() + sSeparador);

                                sb.Append(rd.GetValue(10).ToString() + sSeparador);

                                sb.Append(rd.GetValue(11).ToString() + sSeparador);

                                sb.Append(rd.GetValue(12).ToString() + sSeparador);

                                sb.Append(rd.GetValue(13).ToString() + sSeparador);

                                sb.Append(rd.GetValue(14).ToString() + sSeparador);

                                sb.Append(rd.GetValue(15).ToString() + sSeparador);

                                sb.Append(rd.GetValue(16).ToString() + sSeparador);

                                sb.Append(rd.GetValue(17).ToString() + sSeparador);

                                sb.Append(rd.GetValue(18).ToString() + sSeparador);

                                sb.Append(rd.GetValue(19).ToString() + sSeparador);

                                sb.Append(rd.GetValue(20).ToString() + sSeparador);

                                sb.Append(rd.GetValue(21).ToString() + sSeparador);

                                sb.Append(rd.GetValue(22).ToString() + sSeparador);

                                sb.Append(rd.GetValue(23).ToString() + sSeparador);
                                
                                sb.Append(rd.GetValue(24).ToString() + sSeparador);

                                sb.Append(rd.GetValue(25).ToString() + sSeparador);

                                sb.Append(rd.GetValue(26).ToString() + sSeparador);

                                sb.Append(rd.GetValue(27).ToString() + sSeparador);

                                sb.Append(rd.GetValue(28).ToString() + sSeparador);

                                sb.Append(rd.GetValue(29).ToString() + sSeparador);

                                sb.Append(rd.GetValue(30).ToString() + sSeparador);

                                sb.Append(rd.GetValue(31).ToString() + sSeparador);

                                sb.Append(rd.GetValue(32).ToString() + sSeparador);

                                sb.Append(rd.GetValue(33).ToString() + sSeparador);

                                sb.Append(rd.GetValue(34).ToString() + sSeparador);

                                sb.Append(rd.GetValue(35).ToString() + sSeparador);

                                sb.Append(rd.GetValue(36).ToString() + sSeparador);

                                sb.Append(rd.GetValue(37).ToString() + sSeparador);

                                sb.Append(rd.GetValue(38).ToString() + sSeparador);

                                sb.Append(rd.GetValue(39).ToString() + sSeparador);

                                sb.Append(rd.GetValue(40).ToString() + sSeparador);

                                sb.Append(rd.GetValue(41).ToString() + sSeparador);

                                // Ordinal 47 starts the beneficiary block (TIPO_DOCUMENTO_BEN).
                                // From here to 62 the values come from the left-joined PB row, so
                                // they are empty for pensioners without beneficiaries.
                                sb.Append(rd.GetValue(42).ToString() + sSeparador);

                                sb.Append(rd.GetValue(43).ToString() + sSeparador);

                                sb.Append(rd.GetValue(44).ToString() + sSeparador);

                                sb.Append(rd.GetValue(45).ToString() + sSeparador);

                                sb.Append(rd.GetValue(46).ToString() + sSeparador);

                                sb.Append(rd.GetValue(47).ToString() + sSeparador);

                                sb.Append(rd.GetValue(48).ToString() + sSeparador);                            

                                sb.Append(rd.GetValue(49).ToString() + sSeparador);

                                sb.Append(rd.GetValue(50).ToString() + sSeparador);

                                sb.Append(rd.GetValue(51).ToString() + sSeparador);

                                sb.Append(rd.GetValue(52).ToString() + sSeparador);

                                sb.Append(rd.GetValue(53).ToString() + sSeparador);

                                sb.Append(rd.GetValue(54).ToString() + sSeparador);

                                sb.Append(rd.GetValue(55).ToString() + sSeparador);

                                sb.Append(rd.GetValue(56).ToString() + sSeparador);

                                sb.Append(rd.GetValue(57).ToString() + sSeparador);

                                sb.Append(rd.GetValue(58).ToString() + sSeparador);

                                sb.Append(rd.GetValue(59).ToString() + sSeparador);

                                sb.Append(rd.GetValue(60).ToString() + sSeparador);

                                sb.Append(rd.GetValue(61).ToString() + sSeparador);

                                // Ordinals 63 to 69 are the columns the query selects as NULL, so
                                // these fields are always empty.
                                sb.Append(rd.GetValue(62).ToString() + sSeparador);

                                sb.Append(rd.GetValue(63).ToString() + sSeparador);

                                sb.Append(rd.GetValue(64).ToString() + sSeparador);

                                sb.Append(rd.GetValue(65).ToString() + sSeparador);

                                sb.Append(rd.GetValue(66).ToString() + sSeparador);

                                sb.Append(rd.GetValue(67).ToString() + sSeparador);

                                sb.Append(rd.GetValue(68).ToString() + sSeparador);

                                sb.Append(rd.GetValue(69).ToString() + sSeparador);

                                sb.Append(rd.GetValue(70).ToString() + sSeparador);

                                sb.Append(rd.GetValue(71).ToString() + sSeparador);

                                sb.Append(rd.GetValue(72).ToString() + sSeparador);

                                // Ordinal 73 is the last column. It still gets a separator, which
                                // gives every data line the same trailing ";" as the header.
                                sb.Append(rd.GetValue(73).ToString() + sSeparador);

                                // The same replacement as the header is applied, so header and
                                // data lines are treated alike.
                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                // Called without the header flag, unlike the header write above.
                                prcHerramientas.EscribirLinea(sb);
                            }
                        }
                        // Runs after the reader is disposed, once every row has been written. The
                        // progress messages mark each stage, so a later failure shows which stage
                        // was reached.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        // The file must be closed before InsertarArchivoPlano stores it.
                        prcHerramientas.TerminarGeneracionArchivo();
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        // The file is stored under this request with the "TXT" type. The Terminado
                        // state below is only reached if this succeeds.
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                        //-------
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged first. The request is then marked Error with the full
                // exception text, including the stack trace, as its message.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // The using block has already disposed the connection on normal exit, so this
                // close only applies if it is still open. The null check covers failures before
                // any connection was created.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar. It copies the request code and flags into fields, marks
        /// the request as Proceso, and parses the parameter XML.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Replaces the instance made in the constructor.
            bdPeticion = new PeticionBD(Motor);
            // The request is marked Proceso before the XML is parsed. There is no try block here,
            // so a deserialization exception goes to the caller and the request keeps the
            // "Iniciando..." state.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            //Capturamos el objeto de comunicacion por medio del XML de Parametros
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);

        }
    }
}
