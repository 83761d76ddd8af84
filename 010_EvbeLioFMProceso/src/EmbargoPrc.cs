/*
 * Manages embargo records and their attached documents and observations, sitting between callers
 * and the EmbargoBD data layer. Each public *API method prepares or checks its input, stamps
 * values from Motor.Certificado where needed, and passes FMUtilPrc.EjecutarAccionMultiAmbiente the
 * matching local method together with an HTTP verb, an action name and a query string. Each local
 * method takes an optional motorGALBEDEX, falls back to the inherited Motor, and opens and
 * disposes its own EmbargoBD for that one call. Document upload runs in a fixed order: obtain the
 * next consecutive, build the internal file name, store the file in the NAS repository, then
 * record the document row.
 */
using System.Linq;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Proceso de embargos de GALBEDEX
    /// </summary>
    public class EmbargoPrc : EVROLIN.HG.Proceso.BasePrc
    {
        #region Propiedades y constructor
        /// <summary>
        /// Acceso a datos de embargos
        /// </summary>
        private EvbeLio.FM.BD.EmbargoBD _embargoBD;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD">Motor de base de datos</param>
        public EmbargoPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            _embargoBD = new EvbeLio.FM.BD.EmbargoBD(Motor);
        }

        /// <summary>
        /// Dispose de la clase
        /// </summary>
        /// <param name="disposing">booleano diciendo si se hace dispose de los objetos</param>
        protected override void Dispose(bool disposing)
        {
            // Only a true disposing argument disposes the data-access object; the reference is
            // cleared in both cases before the base class disposes.
            if (disposing)
            {
                _embargoBD.Dispose();
            }

            _embargoBD = null;
            base.Dispose(disposing);
        }
        #endregion

        #region Seleccionar

        /// <summary>
        /// The code travels twice: as the argument to Seleccionar and in the GET query string,
        /// where it uses default decimal formatting rather than the "#0" format used by the
        /// document methods.
        /// </summary>
        public FendaNo.Modelo.FM.Embargo_MFM SeleccionarAPI(decimal codEmbargo)
        { 
                return FMUtilPrc.EjecutarAccionMultiAmbiente<decimal, FendaNo.Modelo.FM.Embargo_MFM>(
                    Motor, Seleccionar, codEmbargo, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Get, "FMEMB_Seleccionar",
                    $"codEmbargo={codEmbargo}");
               
        }

        /// <summary>
        /// Selecciona el registro de un embargo
        /// </summary>
        /// <param name="codEmbargo">Codigo del embargo</param>
        public FendaNo.Modelo.FM.Embargo_MFM Seleccionar(decimal codEmbargo, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            // A null motorGALBEDEX falls back to the inherited Motor; the using block disposes
            // this EmbargoBD as soon as the record is returned.
            using (var embargoBD = new EvbeLio.FM.BD.EmbargoBD(motorGALBEDEX ?? Motor))
            {
                return embargoBD.Seleccionar(codEmbargo);
            }
        }

        #endregion Seleccionar

        #region Consultar filtro

        public System.Collections.Generic.List<Modelo.EmbargoFiltroItem> CargarFiltroAPI(Modelo.EmbargoFiltro filtro)
        {
            // The whole filter object is the payload of a POST, so the query string is empty.
            return FMUtilPrc.EjecutarAccionMultiAmbiente<Modelo.EmbargoFiltro, System.Collections.Generic.List<Modelo.EmbargoFiltroItem>>(
                Motor, CargarFiltro, filtro, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Post, "FMEMB_CargarFiltro",$"");
        }


        /// <summary>
        /// Selecciona el listado para el filtro de embargos
        /// </summary>
        /// <param name="filtro">Objeto con el filtro</param>
        public System.Collections.Generic.List<Modelo.EmbargoFiltroItem> CargarFiltro(Modelo.EmbargoFiltro filtro, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (var embargoBD = new EvbeLio.FM.BD.EmbargoBD(motorGALBEDEX ?? Motor))
            {
                return embargoBD.CargarFiltro(filtro);
            }            
        }

        #endregion Consultar filtro

        #region Crear

        public decimal CrearEmbargoAPI(FendaNo.Modelo.FM.Embargo_MFM embargo, FendaNo.Modelo.FM.EmbargoEditar embargoEditar)
        {
            // Validation runs before any stamping, so a future date or a record in state "H" is
            // rejected without touching the model. The entity and user from the certificate then
            // fill the connection, creation and modification fields.
            ValidarEdicionEmbargo(embargo, embargoEditar);
            embargo.CODCONEXION = Motor.Certificado.Entidad;
            embargo.USUARIOCREACION = Motor.Certificado.Usuario;
            embargo.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            var modeloIn = new FendaNo.Modelo.FM.EditarEmbargoIn_M() { Embargo = embargo, EmbargoEditar = embargoEditar };
            return FMUtilPrc.EjecutarAccionMultiAmbiente<FendaNo.Modelo.FM.EditarEmbargoIn_M, decimal>(
                Motor, CrearEmbargo, modeloIn, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Post, "FMEMB_EditarEmbargo", $"");
        }

        public decimal CrearEmbargo(FendaNo.Modelo.FM.EditarEmbargoIn_M modeloIn, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (var embargobd = new EvbeLio.FM.BD.EmbargoBD(motorGALBEDEX ?? Motor))
            {
                return embargobd.CrearEmbargo(modeloIn.Embargo, modeloIn.EmbargoEditar);
            }
        }

        #endregion Crear

        #region Editar

        /// <summary>
        /// Builds the edit view: it loads the record, then enriches it with the affiliate's display
        /// text, a configuration flag and the pension-coordinator check.
        /// </summary>
        public FendaNo.Modelo.FM.EmbargoEditar CargarEmbargoAPI(decimal codEmbargo)
        {
            var res = FMUtilPrc.EjecutarAccionMultiAmbiente<decimal, FendaNo.Modelo.FM.EmbargoEditar>(
                Motor, CargarEmbargo, codEmbargo, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Get, "FMEMB_CargarEmbargo",
                $"codEmbargo={codEmbargo}");
            
            // A null result stops here with the code in the message, before the affiliate lookup
            // would dereference res.Embargo.
            if (res == null) throw new System.ApplicationException(string.Format("No se encontro el embargo con identificador {0}", codEmbargo));
            EvbeLio.FM.Modelo.Afiliado_M afiliado;
            using (var novprc = new NovPeriodicaPrc(Motor))
            {
                afiliado = novprc.SeleccionarAfiliadoAPI(res.Embargo.CODAFILIADO);
                // An affiliate missing for the record's CODAFILIADO is also an error, so
                // AfiliadoFiltro is always set on a returned result.
                if (afiliado == null) throw new System.ApplicationException(string.Format("No se encontro el afiliado con identificador {0}", res.Embargo.CODAFILIADO));
                res.AfiliadoFiltro = afiliado.DOCUMENTOYNOMBRE;
            }

            // Copies the raw setting text; if the key is absent from the configuration,
            // ConfigurationManager returns null.
            res.EsBDFOMAG = System.Configuration.ConfigurationManager.AppSettings["UsaBDFOMAG"];
            res.EsPensionados  = PP.Proceso.PensionadoPrc.EsEsquemaPensionado(Motor);
            // The coordinator check runs only under the pension schema; otherwise
            // EsCoordinadorUsuarioConfirmar keeps its default.
            if (res.EsPensionados)
            {
                using (PP.Proceso.PensionadoConsultaPrc pp = new PP.Proceso.PensionadoConsultaPrc(Motor))
                {
                    var coordinadores = pp.BuscarCoordinadorUsuarioConfirmar();
                    // True only when the coordinator list exists and contains the current
                    // certificate user; a null list gives false.
                    res.EsCoordinadorUsuarioConfirmar = coordinadores != null && coordinadores.Any(x => x == Motor.Certificado.Usuario);                    
                }
            }
            return res;
        }

        public FendaNo.Modelo.FM.EmbargoEditar CargarEmbargo(decimal codEmbargo, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (var novbd = new NovPeriodicaPrc(motorGALBEDEX ?? Motor))
            using (var embargoBD = new EvbeLio.FM.BD.EmbargoBD(motorGALBEDEX ?? Motor))
            {
                // Mode "U" marks the result as an existing record being updated.
                var res = new FendaNo.Modelo.FM.EmbargoEditar();
                res.Embargo = embargoBD.Seleccionar(codEmbargo);
                res.NovedadLista = novbd.SeleccionarNovedadLista(codEmbargo, 2m);
                res.Modo = "U";
                var aplicacion = embargoBD.SeleccionarEmbargoAplica(codEmbargo);
                // A null aplicacion makes each comparison null == "S", which is false, so a
                // missing row leaves all three flags off.
                res.CesantiasAplica = aplicacion?.APLICACESANTIAS == "S";
                res.PensionesAplica = aplicacion?.APLICAPENSIONES == "S";
                res.IntCesantiasAplica = aplicacion?.APLICAINTCESANTIAS == "S";

                // Null SUSPENSIONEMBARGO and VALORRETENIDO become empty strings, but only when a
                // record was found; a missing record leaves Embargo null.
                if (res.Embargo != null && res.Embargo.SUSPENSIONEMBARGO  == null) res.Embargo.SUSPENSIONEMBARGO = "";
                if (res.Embargo != null && res.Embargo.VALORRETENIDO == null) res.Embargo.VALORRETENIDO = "";

                return res;
            }
        }

        #endregion Editar

        #region Editar 

        public void EditarEmbargoAPI(FendaNo.Modelo.FM.Embargo_MFM embargo, FendaNo.Modelo.FM.EmbargoEditar embargoEditar)
        {
            // Unlike creation, editing stamps only the modification user, so the creation user
            // sent by the caller passes through unchanged.
            ValidarEdicionEmbargo(embargo, embargoEditar);
            embargo.CODCONEXION = Motor.Certificado.Entidad;
            embargo.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            var modeloIn = new FendaNo.Modelo.FM.EditarEmbargoIn_M() { Embargo = embargo, EmbargoEditar = embargoEditar };
            // No result type is given because the edit returns nothing.
            FMUtilPrc.EjecutarAccionMultiAmbiente<FendaNo.Modelo.FM.EditarEmbargoIn_M>(
                Motor, EditarEmbargo, modeloIn, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Post, "FMEMB_EditarEmbargo", $"");
        }

        public void EditarEmbargo(FendaNo.Modelo.FM.EditarEmbargoIn_M modeloIn, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        { 
            using (var embargobd = new EvbeLio.FM.BD.EmbargoBD(motorGALBEDEX ?? Motor))
            {
                embargobd.EditarEmbargo(modeloIn.Embargo, modeloIn.EmbargoEditar);
            }
        }     
        

        private void ValidarEdicionEmbargo(FendaNo.Modelo.FM.Embargo_MFM embargo, FendaNo.Modelo.FM.EmbargoEditar embargoEditar)
        {
            // Dates are compared to local DateTime.Now and null dates are skipped. Example: a
            // FECHAEMBARGO one day ahead throws, while today's date passes.
            if (embargo.FECHAEMBARGO.HasValue && embargo.FECHAEMBARGO.Value > System.DateTime.Now)
                throw new System.ApplicationException("La fecha del embargo no puede ser posterior a la fecha actual");
            if (embargo.FECHAOFICIO.HasValue && embargo.FECHAOFICIO.Value > System.DateTime.Now)
                throw new System.ApplicationException("La fecha del oficio no puede ser posterior a la fecha actual");
            // State "H" blocks both creation and editing, since both API methods call this check
            // first.
            if (embargo.ESTADO == "H")
                throw new System.ApplicationException("No se puede editar un embargo historico");
        }

        #endregion

        #region Eliminar

        public void EliminarEmbargoAPI(decimal codEmbargo)
        {
            // The lookup goes through the same multi-environment path as any caller would, so
            // existence is checked in the environment that will perform the delete.
            var embargo = this.SeleccionarAPI(codEmbargo);
            if (embargo == null) throw new System.ApplicationException("No se encontró el embargo con identificador " + codEmbargo);
            // Only records whose CODCONEXION equals the current certificate entity can be deleted,
            // matching the value that creation stamps.
            if (embargo.CODCONEXION != this.Motor.Certificado.Entidad) throw new System.ApplicationException("No se puede eliminar un embargo que no se creo en este sistema");
            FMUtilPrc.EjecutarAccionMultiAmbiente<decimal>(
              Motor, EliminarEmbargo, codEmbargo, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Delete, "FMEMB_EliminarEmbargo",
              $"codEmbargo={codEmbargo}");
        }

        /// <summary> 
        /// Elimina un embargo
        /// </summary>
        /// <param name="codEmbargo">Codigo del embargo</param>
        public void EliminarEmbargo(decimal codEmbargo, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (var embargoBD = new EvbeLio.FM.BD.EmbargoBD(motorGALBEDEX ?? Motor))
            {
                embargoBD.EliminarEmbargo(codEmbargo);
            }
        }

        #endregion Eliminar

        #region Documentos
        
        /// <summary>
        /// Only after the consecutive, file name and repository upload all succeed is the document
        /// row recorded.
        /// </summary>
        public void InsertarDocumentoEmbargoApi(decimal codEmbargo, decimal codTipoDocumento, string nombreOriginal, System.IO.Stream archivo)
        {
            decimal consecutivo;
            string nombreSistema;
            string ruta;
            // Any failure while numbering, naming or uploading is rethrown as an
            // ApplicationException carrying only the original message.
            try
            {
                // Se calcula el consecutivo
                consecutivo = this.ObtenerConsecutivoDocumentoEmbargoApi(codEmbargo);
                // Se calcula el nombre interno
                nombreSistema = ObtenerNombreInterno(ref nombreOriginal, ref codEmbargo, ref consecutivo);

                // Se carga el repositorio
                var repoPrc = new EVROLIN.HG.Proceso.RepositorioNASPrc();
                // The folder is "Embargo" joined to the code under the "#0" format; for example,
                // 125 gives Embargo\125 on Windows, and a fractional code is rounded to a whole
                // number.
                ruta = System.IO.Path.Combine("Embargo", codEmbargo.ToString("#0"));
                repoPrc.CargarDocumento(ruta, archivo, nombreSistema);

            }
            catch (System.Exception ex)
            {
                throw new System.ApplicationException("Error guardando el documento en el repositorio: " + ex.Message);
            }

            // Built outside the try block, so an error while inserting the row is not wrapped, and
            // no removal of the already uploaded file is attempted here.
            Modelo.DocumentoEmbargo_MFM documentoEmbargo = new Modelo.DocumentoEmbargo_MFM() { 
               CODEMBARGO= codEmbargo, 
               CONSECUTIVO = consecutivo, 
               CODTIPODOCUMENTOEMBARGO = codTipoDocumento, 
               NOMBREORIGINAL = nombreOriginal, 
               NOMBRE = nombreSistema,
               RUTA = ruta, 
               FECHA = System.DateTime.Now,
               USUARIO = Motor.Certificado.Usuario 
            };
            FMUtilPrc.EjecutarAccionMultiAmbiente<Modelo.DocumentoEmbargo_MFM>(
                Motor, InsertarDocumentoEmbargo, documentoEmbargo, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Post, "FMEMB_InsertarDoc",
                $"");
        }
        

        public void InsertarDocumentoEmbargo(Modelo.DocumentoEmbargo_MFM modelo, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
           using (var embargoBD = new EvbeLio.FM.BD.EmbargoBD(motorGALBEDEX ?? Motor))
            {
                embargoBD.InsertarDocumentoEmbargo(modelo);
            }
        }

        public decimal ObtenerConsecutivoDocumentoEmbargoApi(decimal codEmbargo)
        {
            // The "#0" format writes the code as a whole number in the query string, as the
            // document path does.
            return FMUtilPrc.EjecutarAccionMultiAmbiente<decimal, decimal>(
                Motor, ObtenerConsecutivoDocumentoEmbargo, codEmbargo, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Get,
                "FMEMB_ObtenerConsecutivoDoc",
                $"codEmbargo={codEmbargo:#0}");
        }

        public decimal ObtenerConsecutivoDocumentoEmbargo(decimal codEmbargo, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (var embargoBD = new EvbeLio.FM.BD.EmbargoBD(motorGALBEDEX ?? Motor))
            {
                return embargoBD.ObtenerConsecutivoDocumentoEmbargo(codEmbargo);
            }
        }
        
        public void EliminarDocumentoEmbargoApi(decimal codEmbargo, decimal consecutivo)
        {
           // Only the two key fields are filled because the delete needs nothing else.
           var documento = new Modelo.DocumentoEmbargo_MFM() { CODEMBARGO = codEmbargo, CONSECUTIVO = consecutivo };
            FMUtilPrc.EjecutarAccionMultiAmbiente<Modelo.DocumentoEmbargo_MFM>(
                Motor, EliminarDocumentoEmbargo, documento, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Delete, "FMEMB_EliminarDoc",
                $"");
        }

        public void EliminarDocumentoEmbargo(Modelo.DocumentoEmbargo_MFM modelo, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
           using (var embargoBD = new EvbeLio.FM.BD.EmbargoBD(motorGALBEDEX ?? Motor))
            {
                // The row is removed by embargo code and consecutive; no repository file is
                // touched here.
                embargoBD.EliminarDocumentoEmbargo(modelo.CODEMBARGO, modelo.CONSECUTIVO);
            }
        }
        
        public System.Collections.Generic.List<Modelo.DocumentoEmbargoItem_M> CargarDocumentoEmbargoListaApi(decimal codEmbargo)
        {
            // Gets the rows first, then reads each stored file fully into memory, so every
            // returned item carries its bytes.
            var documentos= FMUtilPrc.EjecutarAccionMultiAmbiente<decimal, System.Collections.Generic.List<Modelo.DocumentoEmbargoItem_M>>(
                Motor, CargarDocumentoEmbargoLista, codEmbargo, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Get,
                "FMEMB_CargarDocLista",
                $"codEmbargo={codEmbargo:#0}");
            
            var repoPrc = new EVROLIN.HG.Proceso.RepositorioNASPrc();
            // A null list is iterated as empty, yet null is still what gets returned.
            foreach (var documento in documentos ?? new System.Collections.Generic.List<Modelo.DocumentoEmbargoItem_M>())
            {
                var archivo = (repoPrc.DescargarDocumento(documento.DocumentoEmbargo.RUTA, documento.DocumentoEmbargo.NOMBRE));
                // PETICION is the text before the first dot and FORMATO the text after the last.
                // Example: "acta.final.pdf" gives "acta" and "pdf"; a name with no dot uses the
                // whole name for both.
                documento.PeticionArchivo = new FendaNo.Modelo.PE.PeticionArchivo_M() { CODPETICION =0, PETICION = documento.DocumentoEmbargo.NOMBREORIGINAL.Split('.')[0], FORMATO = documento.DocumentoEmbargo.NOMBREORIGINAL.Split('.')[documento.DocumentoEmbargo.NOMBREORIGINAL.Split('.').Length-1], ESTADO="T"};
                using (var memoryStream= new System.IO.MemoryStream())
                {
                    // The downloaded stream is copied from its current position into a
                    // MemoryStream; ToArray then yields exactly the copied bytes.
                    archivo.CopyTo(memoryStream);
                    documento.PeticionArchivo.ARCHIVOBYTE = memoryStream.ToArray();
                }
            }
            return documentos;
        }

        public System.Collections.Generic.List<Modelo.DocumentoEmbargoItem_M> CargarDocumentoEmbargoLista(decimal codEmbargo, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (var embargoBD = new EvbeLio.FM.BD.EmbargoBD(motorGALBEDEX ?? Motor))
            {
                return embargoBD.CargarDocumentoEmbargoLista(codEmbargo);
            }
        }

        public System.Collections.Generic.List<Modelo.DocumentoEmbargoObs_MFM> SeleccionarDocumentoEmbargoObsListaApi(decimal codEmbargo, decimal consecutivo)
        {
            // The codes travel both in the model passed to the local method and in the GET query
            // string.
            var modeloIn = new FendaNo.Modelo.FM.CargarDocumentoEmbargoObsIn_M()
            {
                CodEmbargo = codEmbargo,
                Consecutivo = consecutivo
            };
            return FMUtilPrc.EjecutarAccionMultiAmbiente<FendaNo.Modelo.FM.CargarDocumentoEmbargoObsIn_M, System.Collections.Generic.List<Modelo.DocumentoEmbargoObs_MFM>>(
                Motor, SeleccionarDocumentoEmbargoObsLista, modeloIn, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Get,
                "FMEMB_CargarDocObs",
                $"codEmbargo={codEmbargo:#0}&consecutivo={consecutivo:#0}");
        }

        public System.Collections.Generic.List<Modelo.DocumentoEmbargoObs_MFM> SeleccionarDocumentoEmbargoObsLista(FendaNo.Modelo.FM.CargarDocumentoEmbargoObsIn_M modeloIn, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (var embargoBD = new BD.EmbargoBD(motorGALBEDEX ?? Motor))
            {
                return embargoBD.SeleccionarDocumentoEmbargoObsLista(modeloIn.CodEmbargo, modeloIn.Consecutivo);
            }
        }

        public void InsertarDocumentoEmbargoObsApi(decimal codEmbargo, decimal consecutivo, string observacion)
        {
            var modeloIn = new FendaNo.Modelo.FM.InsertarDocumentoEmbargoObsIn_M()
            {
                CodEmbargo = codEmbargo,
                Consecutivo = consecutivo,
                Observacion = observacion
            };
            // The observation text travels in the POST payload, so the query string stays empty.
            FMUtilPrc.EjecutarAccionMultiAmbiente<FendaNo.Modelo.FM.InsertarDocumentoEmbargoObsIn_M>(
                Motor, InsertarDocumentoEmbargoObs, modeloIn, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Post, "FMEMB_InsertarDocObs",
                $"");
        }

        public void InsertarDocumentoEmbargoObs(FendaNo.Modelo.FM.InsertarDocumentoEmbargoObsIn_M modeloIn, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (var embargoBD = new BD.EmbargoBD(motorGALBEDEX ?? Motor))
            {
                embargoBD.InsertarDocumentoEmbargoObs(modeloIn.CodEmbargo, modeloIn.Consecutivo, modeloIn.Observacion);
            }
        }

        
        /// <summary>
        ///  Calcula el nombre interno para cargar en el repositorio
        /// </summary>
        /// <param name="nombreOriginal">Nombre original del documento</param>
        /// <param name="codEmbargo">Codigo del embargo</param> 
        /// <param name="consecutivo">Consecutivo del documento</param>
        private static string ObtenerNombreInterno(ref string nombreOriginal, ref decimal codEmbargo, ref decimal consecutivo)
        {
            // The extension is the segment after the last dot; a name with no dot yields the whole
            // name as the extension.
            var extension = nombreOriginal.Split('.');
            var formato = extension[extension.Length - 1];
            // Example: code 125, consecutive 3 and "oficio.pdf" give "DOCEMB-125-3.pdf". The ref
            // parameters are only read, never reassigned.
            var nombreSistema = string.Format("DOCEMB-{0:#0}-{1:#0}.{2}", codEmbargo, consecutivo, formato);
            return nombreSistema;
        }
        #endregion
    }
}
