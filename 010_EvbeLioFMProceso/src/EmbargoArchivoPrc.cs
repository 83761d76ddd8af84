/*
 * Builds a fixed-width plain text file of embargo records for one request. Inicializar must run
 * first: it stores the request code and flags, marks the request as in process and reads the
 * schedule text from parameter position 0. Ejecutar loads the entities for that text and opens a
 * separate motor for each entity that does not use the API and has an active connection. It
 * gathers embargo items from each, then writes a header plus one line per item, or a single
 * no-results line, through HerramientasReportes. Finally it stores the file and marks the request
 * Terminado, and any exception marks it Error instead.
 */
namespace EvbeLio.FM.Proceso
{
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using EvbeLio.FM.BD;
    using EvbeLio.FM.Modelo;
    using EvbeLio.PE.Modelo;
    using EvbeLio.PE.Proceso;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
    using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;

    public class EmbargoArchivoPrc : BaseBD, IArchivoFM
    {
        private IDbConnection _connection;
        private HerramientasReportes _herramientasReportes;
        private PeticionBD _peticionBD;
        private EmbargoArchivoBD _embargoArchivoBD;
        private long _codPeticion;
        private bool _cterEspeciales;
        private bool _archivoBase;
        private string _codCronogramaTexto;

        public EmbargoArchivoPrc(Motor motor) : base(motor)
        {
            _herramientasReportes = new HerramientasReportes(this.Motor);
            _peticionBD = new PeticionBD(this.Motor);
            _embargoArchivoBD = new EmbargoArchivoBD(this.Motor);
        }

        /// <summary>
        /// This runs outside any try block, so a missing or badly typed parameter throws to the
        /// caller before Ejecutar starts.
        /// </summary>
        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            this._codPeticion = codPeticion;
            this._cterEspeciales = cterEspeciales;
            this._archivoBase = archivoBase;

            _peticionBD = new PeticionBD(this.Motor);

            _peticionBD.CambiarEstado(this._codPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            // ValorParametro throws ApplicationException when position 0 is absent, and the cast
            // to string fails if that parameter's type is N or F.
            this._codCronogramaTexto = (string)parametros.ValorParametro(0);
        }

        /// <summary>
        /// This object overload lets the method be used where a callback taking one argument is
        /// expected. The argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }

        public void Ejecutar()
        {
            string nombreArchivo = "ArchivoTest";
            string extensionArchivo = "ArchivoTest";
            // The separator is empty, so fields are joined with no gaps and every column position
            // comes only from padding.
            string separador = "";
            StringBuilder texto = new StringBuilder();
            // This one counter is both the six-digit row number in each detail line and the
            // progress counter.
            int i = 0;
            try
            {
                List<EmbargoArchivoItem> listadoEmbargos = new List<EmbargoArchivoItem>();

                List<EmbargoArchivoItem> embargos;

                string keyUnlock = "CLAVE_DESENCRIPTADO_PLACEHOLDER";

                string usuarioBD;
                string claveBD;
                string cadenaConexion;
                int tipoBD;
                int proveedorBD;
                EVROLIN.HG.BD.Certificado cert;
                EVROLIN.HG.BD.Motor motorTemp;

                List<Entidad_MH> entidades = _embargoArchivoBD.CargarEntidadeLista(this._codCronogramaTexto);

                // A null entity list is treated as empty, so the file still gets the no-results
                // line and the request reaches its final state.
                if (entidades == null) entidades = new List<Entidad_MH>();

                List<Conexion_MH> entidadesConexiones;

                using (ProcesoPrestacionPrc pro = new ProcesoPrestacionPrc(this.Motor))
                {
                    entidadesConexiones = pro.CargarConexiones();
                }

                // The check is an exact match, so only entities whose USARAPI is exactly "S" are
                // skipped.
                foreach (Entidad_MH item in entidades.Where(x => x.USARAPI != "S"))
                {
                    // A connection must match the entity's CODCONEXION and be marked ACTIVA "S".
                    // If none matches, the entity is skipped without any record.
                    Conexion_MH conexion = entidadesConexiones.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");

                    if (conexion == null) { continue; }
                    usuarioBD = conexion.USUARIOBD;
                    // The stored password is decrypted before it is used to build the certificate.
                    claveBD = EVROLIN.HG.BD.SeguridadBD.Desencriptar(conexion.CLAVEBD, keyUnlock);
                    cadenaConexion = conexion.CADENACONEXION;
                    // Convert.ToInt32 throws on non-numeric text, which aborts the whole run and
                    // sends the request to the Error state.
                    tipoBD = Convert.ToInt32(conexion.TIPOBD);
                    proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
                    cert = new EVROLIN.HG.BD.Certificado(usuarioBD, claveBD, cadenaConexion, (EVROLIN.HG.BD.EnumProveedorBD)proveedorBD, (EVROLIN.HG.BD.EnumTipoBD)tipoBD, conexion.CODCONEXION, string.Empty, string.Empty, string.Empty, 1M);
                    motorTemp = new EVROLIN.HG.BD.Motor(cert);
                    // The temporary motor carries the current user, so queries on the remote
                    // connection run under the same user name.
                    motorTemp.Certificado.Usuario = this.Motor.Certificado.Usuario;
                    using (EmbargoArchivoBD eab = new EmbargoArchivoBD(motorTemp))
                    {
                        embargos = eab.CargarEmbargoLista(this._codCronogramaTexto);
                        // A null or empty result from an entity adds nothing and does not stop the
                        // loop.
                        if (embargos != null && embargos.Any())
                            listadoEmbargos.AddRange(embargos);
                    }
                }

                // The output must be initialised before the first EscribirLinea, both here and in
                // the no-results branch.
                this._herramientasReportes.inicializarGeneracionArchivo(nombreArchivo, extensionArchivo, this._archivoBase);

                if (listadoEmbargos.Any())
                {
                    texto.Clear();

                    List<string> listItemsTitulo = new List<string>();
                    // The header is 23 + 10 + 40 + 1 + 1 + 10 + 12 + 40 + 63 = 200 characters. For
                    // example, 57 items give a count field of "0000000057".
                    listItemsTitulo.Add(" ".PadLeft(23, ' '));
                    listItemsTitulo.Add(listadoEmbargos.Count.ToString().PadLeft(10, '0'));
                    listItemsTitulo.Add(" ".PadLeft(40, ' '));
                    listItemsTitulo.Add("3");
                    listItemsTitulo.Add(" ");
                    listItemsTitulo.Add("9001234567");
                    listItemsTitulo.Add(" ".PadLeft(12, ' '));
                    listItemsTitulo.Add("ENTIDAD EJEMPLO".PadRight(40, ' '));
                    listItemsTitulo.Add(" ".PadLeft(63, ' '));

                    texto.Append(string.Join(separador, listItemsTitulo));

                    // ReemplazarCaracteresEspeciales returns a builder that replaces texto, so
                    // later Clear calls act on the returned builder.
                    if (this._cterEspeciales)
                        texto = this._herramientasReportes.ReemplazarCaracteresEspeciales(texto);
                    this._herramientasReportes.EscribirLinea(texto, true, false, 0);

                    foreach (EmbargoArchivoItem p in listadoEmbargos)
                    {
                        i++;
                        // Progress is written at rows 100, 200 and so on, so a list of 250 items
                        // reports twice.
                        if (i % 100 == 0)
                            _peticionBD.CambiarEstado(this._codPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + i.ToString());

                        texto.Clear();
                        listItemsTitulo = new List<string>();
                        // PadLeft never truncates. Any value longer than its width is kept whole
                        // and shifts every later column, for example row 1000000 is seven digits.
                        listItemsTitulo.Add(i.ToString().PadLeft(6, '0'));
                        // DateTime.Now is read for each row, so a run that crosses midnight mixes
                        // two dates.
                        listItemsTitulo.Add(DateTime.Now.ToString("yyyyMMdd"));
                        listItemsTitulo.Add(p.SucursalOrigen ?? "");
                        listItemsTitulo.Add((p.SucursalDestino ?? "").PadRight(4, ' '));
                        // An interpolated string is never null, so the ?? fallback never applies
                        // here. A null TipoProceso gives an empty field.
                        listItemsTitulo.Add($"{p.TipoProceso}" ?? "");
                        listItemsTitulo.Add((p.Proceso ?? "0").PadLeft(10, '0'));
                        // A null Juzgado becomes "" and then pads to twelve zeros, the same result
                        // the "0" fallback would give.
                        listItemsTitulo.Add(($"{p.Juzgado}" ?? "0").PadLeft(12, '0'));
                        listItemsTitulo.Add((p.NumeroCuenta ?? "0").PadLeft(12, '0'));
                        listItemsTitulo.Add(($"{p.ValorPagado}" ?? "0").PadLeft(16, '0'));
                        listItemsTitulo.Add((p.TipoDocumentoDemandante?.ToString() ?? "0"));
                        listItemsTitulo.Add((p.NumeroDocumentoDemandante ?? "0").PadLeft(11, '0'));
                        listItemsTitulo.Add(p.TipoDocumentoFuncionario.ToString() ?? "0");
                        listItemsTitulo.Add((p.NumeroDocumentoFuncionario ?? "0").PadLeft(11, '0'));
                        // Names are padded on the right with zeros, not spaces: "ABC" becomes
                        // "ABC" followed by 17 zeros.
                        listItemsTitulo.Add((p.ApellidosDemandante ?? "0").PadRight(20, '0'));
                        listItemsTitulo.Add((p.NombresDemandante ?? "0").PadRight(20, '0'));
                        listItemsTitulo.Add((p.ApellidosFuncionario ?? "0").PadRight(20, '0'));
                        listItemsTitulo.Add((p.NombresFuncionario ?? "0").PadRight(20, '0'));
                        listItemsTitulo.Add((p.CodigoDane.ToString() ?? "0").PadLeft(5, '0'));
                        // These two fields have no padding, so their width depends entirely on the
                        // data.
                        listItemsTitulo.Add(p.ClaseJuzgado ?? "0");
                        listItemsTitulo.Add(p.NumeroJuzgado ?? "0");
                        listItemsTitulo.Add((p.AnioEmbargo?.ToString() ?? "0"));
                        listItemsTitulo.Add(($"{p.NumeroExpediente}" ?? "0").PadLeft(5, '0'));
                        listItemsTitulo.Add((p.Instancia ?? "0").PadLeft(2, '0'));

                        texto.Append(string.Join(separador, listItemsTitulo));

                        if (this._cterEspeciales)
                            texto = this._herramientasReportes.ReemplazarCaracteresEspeciales(texto);
                        this._herramientasReportes.EscribirLinea(texto, true, false, 0);
                    }
                }
                else
                {
                    // When there are no items, no header is written, only this single message
                    // line.
                    texto.Clear();
                    texto.Append("No se encontraron resultados para la consulta de embargos");
                    this._herramientasReportes.EscribirLinea(texto, true, false, 0);
                }

                // The file is closed first and then stored against the request with the TXT type.
                _herramientasReportes.TerminarGeneracionArchivo();
                _herramientasReportes.InsertarArchivoPlano(this._archivoBase, this._codPeticion, "TXT");

                // Terminado is reached only if every earlier step succeeded.
                _peticionBD.CambiarEstado(this._codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (ApplicationException ex)
            {
                UtilHG.EventoCatch(ex);
                // For an ApplicationException only its message is stored as the status text.
                _peticionBD.CambiarEstado(this._codPeticion, enumPeticionEstado.Error, ex.Message);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // Any other exception stores its full ToString, which includes the stack trace.
                _peticionBD.CambiarEstado(this._codPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (this._connection != null && this._connection.State == ConnectionState.Open) this._connection.Close();
            }
        }
    }
}
