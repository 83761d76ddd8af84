using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Business operations for periodic novedades and their links to pension entitlements. Each
    /// public X has an XAPI/XMA counterpart that routes the same work through
    /// FMUtilPrc.EjecutarAccionMultiAmbiente. The direct methods open their own NovPeriodicaBD on
    /// motorGALBEDEX when given, else on Motor.
    /// </summary>
    public class NovPeriodicaPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Bound to Motor for the life of the instance. Only methods that call it use this
        /// connection; the rest open a per-call NovPeriodicaBD.
        /// </summary>
        private EvbeLio.FM.BD.NovPeriodicaBD _novPeriodicaBD;

        /// <summary>
        /// Constructor por defecto
        /// </summary>
        /// <param name="MotorBD">Motor BD utilizado para la implementación</param>
        public NovPeriodicaPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD) 
        {
            _novPeriodicaBD = new EvbeLio.FM.BD.NovPeriodicaBD(Motor);
        }

        /// <summary>
        /// Dispose de las propiedades y métodos de la clase
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The field is disposed only on an explicit Dispose. It is cleared in both paths so it
            // is not used afterwards.
            if (disposing)
            {
                _novPeriodicaBD.Dispose();
            }
            _novPeriodicaBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Seleccionar una novedad por su identificador
        /// </summary>
        /// <param name="codNovPeriodica">Identificador de la novedad</param>
        public FendaNo.Modelo.FM.NovPeriodica_MFM SeleccionarAPI(decimal codNovPeriodica)
        {
            // Passes Seleccionar as the local action and FMNP_Seleccionar as the remote operation.
            // The two must stay in step when either signature changes.
            return FMUtilPrc.EjecutarAccionMultiAmbiente(Motor, Seleccionar, codNovPeriodica, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Get, "FMNP_Seleccionar", $"codNovedad={codNovPeriodica}");
        }

        /// <summary>
        /// Seleccionar una novedad por su identificador
        /// </summary>
        /// <param name="codNovPeriodica">Identificador de la novedad</param>
        /// <param name="motorGALBEDEX">Base de datos del GALBEDEX</param>
        public FendaNo.Modelo.FM.NovPeriodica_MFM Seleccionar(decimal codNovPeriodica, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (EvbeLio.FM.BD.NovPeriodicaBD bd = new EvbeLio.FM.BD.NovPeriodicaBD(motorGALBEDEX ?? Motor)) 
            {
                return bd.Seleccionar(codNovPeriodica);
            }
        }

        /// <summary>
        /// Selecciona una lista de novedades de un registro
        /// </summary>
        /// <param name="detOrigen">Detalle de origen de la novedad</param>
        /// <param name="codOrigen">Identificador del registro que genero la novedad</param>
        public List<FendaNo.Modelo.FM.NovPeriodica_MFM> SeleccionarNovedadLista(decimal detOrigen, decimal codOrigen)
        {
            return _novPeriodicaBD.SeleccionarNovedadLista(detOrigen, codOrigen);
        }

        /// <summary>
        /// Cargar el filtro para seleccionar la grilla de novedades API
        /// </summary>
        /// <param name="filtro">Modelo del filtro</param>
        public List<FendaNo.Modelo.FM.NovedadFiltroItem> CargarFiltroAPI(FendaNo.Modelo.FM.NovedadFiltro filtro)
        {
            return FMUtilPrc.EjecutarAccionMultiAmbiente(Motor, CargarFiltro, filtro, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Post, "FMNP_CargarFiltro", "");
        }

        /// <summary>
        /// Cargar el filtro para seleccionar la grilla de novedades
        /// </summary>
        /// <param name="filtro">Modelo del filtro</param>
        /// <param name="motorGALBEDEX">Base de datos del GALBEDEX</param>
        public List<FendaNo.Modelo.FM.NovedadFiltroItem> CargarFiltro(FendaNo.Modelo.FM.NovedadFiltro filtro, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (EvbeLio.FM.BD.NovPeriodicaBD bd = new EvbeLio.FM.BD.NovPeriodicaBD(motorGALBEDEX ?? Motor))
            {
                return bd.CargarFiltro(filtro);
            }
        }

        /// <summary>
        /// Crear una novedad API
        /// </summary>
        /// <param name="novedad">Datos de la novedad</param>
        public decimal CrearNovedadAPI(FendaNo.Modelo.FM.NovPeriodica_MFM novedad, string valor)
        {
            string usaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            // The certificate's entity and user are stamped only when UsaBDFOMAG is not "S". This
            // includes a missing setting, which reads as null. With "S", the caller's CODCONEXION
            // and user fields are kept.
            if (usaBDFOMAG != "S")
            {
                novedad.CODCONEXION = this.Motor.Certificado.Entidad;
                novedad.USUARIOCREACION = this.Motor.Certificado.Usuario;
                novedad.USUARIOMODIFICACION = this.Motor.Certificado.Usuario;
            }
            // Mode "I" marks an insert in the shared FMNP_EditarNovedad operation; "U" marks an
            // update.
            var modelo = new FendaNo.Modelo.FM.NovedadEditar() { Modo = "I", NovPeriodica = novedad, Valor = valor };
            return FMUtilPrc.EjecutarAccionMultiAmbiente(Motor, CrearNovedad, modelo, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Post, "FMNP_EditarNovedad", "");
        }

        /// <summary>
        /// Crear una novedad
        /// </summary>
        /// <param name="modeloIn">Modelo de entrada</param>
        /// <param name="motorGALBEDEX">Base de datos del GALBEDEX</param>
        public decimal CrearNovedad(FendaNo.Modelo.FM.NovedadEditar modeloIn, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using(EvbeLio.FM.BD.NovPeriodicaBD bd = new EvbeLio.FM.BD.NovPeriodicaBD(motorGALBEDEX ?? Motor))
            {
                // The amount is parsed first, so a bad or zero amount fails before any database
                // lookup. The factor is then resolved before ValidarNovedad, so the duplicate
                // check runs against the factor that will actually be stored.
                modeloIn.NovPeriodica.VALOR = ObtenerYValidarValor(modeloIn.Valor);
                modeloIn.NovPeriodica.CODFACTOR = this.ObtenerCodFactor(modeloIn.NovPeriodica.CODAFILIADO, modeloIn.NovPeriodica.CODFACTOR, motorGALBEDEX);
                this.ValidarNovedad(modeloIn.NovPeriodica, 0, motorGALBEDEX);
                // Returns the identifier produced by NovPeriodicaBD.CrearNovedad.
                return bd.CrearNovedad(modeloIn.NovPeriodica);
            }
        }

        /// <summary>
        /// Obtiene el codFactor correcto
        /// </summary>
        /// <param name="codAfiliado">Codigo del afiliado</param>
        /// <param name="codFactor">Codigo del factor de la novedad</param>
        /// <param name="motorGALBEDEX">Base de datos del GALBEDEX</param>
        private string ObtenerCodFactor(decimal codAfiliado, string codFactor, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (EvbeLio.FM.BD.NovPeriodicaBD bd = new EvbeLio.FM.BD.NovPeriodicaBD(motorGALBEDEX ?? this.Motor))
            {
                // If the affiliate has no novedad with the requested factor, it is used as given.
                // Otherwise a child factor of it is taken from the FACEMB_HIJOS alias table: an
                // entry whose value equals the requested factor and whose key the affiliate does
                // not already use. With keys H1 and H2 both mapping to P, and H1 already in use, a
                // request for P returns H2.
                var novedadesLista = bd.SeleccionarNovedadLista(codAfiliado);
                var existe = novedadesLista.Any(x => x.CODFACTOR == codFactor);
                if (!existe)
                {
                    return codFactor;
                }
                var aliasDic = (motorGALBEDEX ?? this.Motor).LeerAliasNumeroGALBEDEX("FACEMB_HIJOS");
                // Among the free child factors, the lowest key by string order wins, so repeated
                // creations fill children in a stable order.
                var codFactorAuto = aliasDic
                    .Where(x => x.Value == codFactor && !novedadesLista.Any(y => y.CODFACTOR == x.Key))
                    .OrderBy(x => x.Key)
                    .ToList()
                    ?.FirstOrDefault()
                    .Key;
                // When no child is free, FirstOrDefault yields a default pair whose Key is null,
                // which lands here.
                if (String.IsNullOrWhiteSpace(codFactorAuto))
                {
                    throw new ApplicationException("No se encontró un factor hijo de " + codFactor + " que se pueda asignar a la novedad");
                }
                return codFactorAuto;
            }
        }

        /// <summary>
        /// Validar si el docente ya tiene una novedad
        /// </summary>
        /// <param name="motorGALBEDEX">Base de datos del GALBEDEX</param>
        private void ValidarNovedad(FendaNo.Modelo.FM.NovPeriodica_MFM novedad, decimal codNovedadActual = 0, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (EvbeLio.FM.BD.NovPeriodicaBD bd = new EvbeLio.FM.BD.NovPeriodicaBD(motorGALBEDEX ?? Motor))
            {
                var novedades = bd.SeleccionarNovedadLista(novedad.CODAFILIADO);
                if (novedades.Exists(x => x.CODFACTOR == novedad.CODFACTOR && x.CODNOVPERIODICA != codNovedadActual))
                {
                    throw new ApplicationException("El docente ya tiene una novedad con el mismo factor");
                }
            }
        }

        /// <summary>
        /// Cargar una novedad API
        /// </summary>
        /// <param name="codNovPeriodica">Codigo de la novedad</param>
        public FendaNo.Modelo.FM.NovedadEditar CargarNovedadAPI(decimal codNovPeriodica)
        {
            var modelo = FMUtilPrc.EjecutarAccionMultiAmbiente(Motor, CargarNovedad, codNovPeriodica, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Get, "FMNP_CargarNovedad", $"codNovedad={codNovPeriodica}");
            if (modelo == null)
            {
                throw new ApplicationException($"No se encontro la novedad con identificador {codNovPeriodica}");
            }
            // The affiliate is read through the same multi-environment path used for the novedad
            // itself.
            var afiliado = this.SeleccionarAfiliadoAPI(modelo.NovPeriodica.CODAFILIADO)
                ?? throw new ApplicationException($"No se encontro el afiliado con identificador {modelo.NovPeriodica.CODAFILIADO}");
            modelo.AfiliadoFiltro = afiliado.DOCUMENTOYNOMBRE;

            // The raw setting text is passed through. It is null when the key is absent.
            modelo.EsBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            modelo.EsPensionados = EvbeLio.PP.Proceso.PensionadoPrc.EsEsquemaPensionado(Motor);
            return modelo;
        }

        /// <summary>
        /// Cargar una novedad
        /// </summary>
        /// <param name="codNovPeriodica">Codigo de la novedad</param>
        /// <param name="motorGALBEDEX">Base de datos del GALBEDEX</param>
        public FendaNo.Modelo.FM.NovedadEditar CargarNovedad(decimal codNovPeriodica, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (EvbeLio.FM.BD.NovPeriodicaBD bd = new EvbeLio.FM.BD.NovPeriodicaBD(motorGALBEDEX ?? Motor))
            {
                // Mode "U" prepares the model for the update path.
                var modelo = new FendaNo.Modelo.FM.NovedadEditar();
                modelo.NovPeriodica = bd.Seleccionar(codNovPeriodica);
                modelo.Modo = "U";
                // The decimal is rendered with the current culture and any '.' is then turned into
                // ','. The front end therefore gets a comma separator, which ObtenerYValidarValor
                // accepts back.
                modelo.Valor = modelo.NovPeriodica.VALOR.ToString().Replace(".", ",");
                using (EvbeLio.FM.BD.EmbargoBD bdEmbargo = new EvbeLio.FM.BD.EmbargoBD(motorGALBEDEX ?? Motor))
                {
                    // A null DETORIGEN becomes 0 for the embargo lookup. When no embargo is found,
                    // UsuarioConfirmar stays null.
                    var embargo = bdEmbargo.Seleccionar(modelo.NovPeriodica.DETORIGEN.GetValueOrDefault());
                    modelo.UsuarioConfirmar = embargo?.USUARIOCONFIRMAR;
                }
                return modelo;
            }
        }


        /// <summary>
        /// Editar una novedad API
        /// </summary>
        /// <param name="novedad">Datos de la novedad</param>
        public void EditarNovedadAPI(FendaNo.Modelo.FM.NovPeriodica_MFM novedad, string valor)
        {
            // Unlike creation, editing always stamps the entity and user, whatever UsaBDFOMAG
            // says.
            novedad.CODCONEXION = this.Motor.Certificado.Entidad;
            novedad.USUARIOMODIFICACION = this.Motor.Certificado.Usuario;
            var modelo = new FendaNo.Modelo.FM.NovedadEditar() { Modo = "U", NovPeriodica = novedad, Valor = valor };
            FMUtilPrc.EjecutarAccionMultiAmbiente(Motor, EditarNovedad, modelo, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Post, "FMNP_EditarNovedad", "");
        }

        /// <summary>
        /// Editar una novedad
        /// </summary>
        /// <param name="modeloIn">Modelo de entrada</param>
        /// <param name="motorGALBEDEX">Base de datos del GALBEDEX</param>
        public void EditarNovedad(FendaNo.Modelo.FM.NovedadEditar modeloIn, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (EvbeLio.FM.BD.NovPeriodicaBD bd = new EvbeLio.FM.BD.NovPeriodicaBD(motorGALBEDEX ?? Motor))
            {
                modeloIn.NovPeriodica.VALOR = ObtenerYValidarValor(modeloIn.Valor);
                // EditarNovedad does not go through ObtenerCodFactor. Changing to a factor the
                // affiliate already uses is rejected here, not replaced by a child factor.
                ValidarNovedad(modeloIn.NovPeriodica, modeloIn.NovPeriodica.CODNOVPERIODICA, motorGALBEDEX);
                this.ValidarEditarNovedad(modeloIn.NovPeriodica);
                bd.EditarNovedad(modeloIn.NovPeriodica);
            }
        }

        /// <summary>
        /// Validar si se puede editar la novedad
        /// </summary>
        /// <param name="novPeriodica">Modelo de novedad</param>
        private void ValidarEditarNovedad(FendaNo.Modelo.FM.NovPeriodica_MFM novPeriodica)
        {
            if (novPeriodica.ESTADO == "H")
            {
                throw new ApplicationException("No se puede editar una novedad historica");
            }
        }

        /// <summary>
        /// Eliminar una novedad API
        /// </summary>
        /// <param name="codNovPeriodica">Codigo de la novedad</param>
        public void EliminarNovedadAPI(decimal codNovPeriodica)
        {
            var novedad = this.SeleccionarAPI(codNovPeriodica);
            if (novedad == null)
            {
                throw new ApplicationException("No se encontró la novedad con identificador " + codNovPeriodica.ToString());
            }
            // Only novedades whose CODCONEXION matches this system's certificate entity can be
            // deleted. The lookup goes through SeleccionarAPI, so it reads from the same
            // environment the delete will hit.
            if (novedad.CODCONEXION != this.Motor.Certificado.Entidad)
            {
                throw new ApplicationException("No se puede eliminar una novedad que no se creo en este sistema");
            }
            FMUtilPrc.EjecutarAccionMultiAmbiente(Motor, EliminarNovedad, codNovPeriodica, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Delete, "FMNP_EliminarNovedad", $"codNovedad={codNovPeriodica}");
        }

        /// <summary>
        /// Eliminar una novedad
        /// </summary>
        /// <param name="codNovPeriodica">Codigo de la novedad</param>
        /// <param name="motorGALBEDEX">Base de datos del GALBEDEX</param>
        public void EliminarNovedad(decimal codNovPeriodica, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (EvbeLio.FM.BD.NovPeriodicaBD bd = new EvbeLio.FM.BD.NovPeriodicaBD(motorGALBEDEX ?? Motor))
            {
                bd.EliminarNovedad(codNovPeriodica);
            }
        }

        /// <summary>
        /// Seleccionar el afiliado API
        /// </summary>
        /// <param name="codAfiliado">Identificador del afiliado</param>
        public EvbeLio.FM.Modelo.Afiliado_M SeleccionarAfiliadoAPI(decimal codAfiliado)
        {
            return FMUtilPrc.EjecutarAccionMultiAmbiente(Motor, SeleccionarAfiliado, codAfiliado, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Get, "FMNP_SeleccionarAfiliado", $"codAfiliado={codAfiliado}");
        }

        /// <summary>
        /// Seleccionar el afiliado
        /// </summary>
        /// <param name="codAfiliado">Identificador del afiliado</param>
        /// <param name="motorGALBEDEX">DB del GALBEDEX</param>
        public EvbeLio.FM.Modelo.Afiliado_M SeleccionarAfiliado(decimal codAfiliado, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (EvbeLio.FM.BD.AfiliadoBD bd = new EvbeLio.FM.BD.AfiliadoBD(motorGALBEDEX ?? Motor))
            {
                return bd.SeleccionarAfiliado(codAfiliado);
            }
        }

        /// <summary>
        /// Seleccionar los afiliados API
        /// </summary>
        /// <param name="filtro">Filtro de busqueda para los afiliados</param>
        public List<EvbeLio.FM.Modelo.Afiliado_M> SeleccionarAfiliadosAPI(string filtro)
        {
            return FMUtilPrc.EjecutarAccionMultiAmbiente(Motor, this.SeleccionarAfiliados, filtro, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Get, "FMNP_SeleccionarAfiliados", "filtro=" + filtro);
        }

        /// <summary>
        /// Seleccionar los afiliados
        /// </summary>
        /// <param name="filtro">Filtro de busqueda para los afiliados</param>
        /// <param name="motorGALBEDEX">DB del GALBEDEX</param>
        public List<EvbeLio.FM.Modelo.Afiliado_M> SeleccionarAfiliados(string filtro, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (EvbeLio.FM.BD.AfiliadoBD bd = new EvbeLio.FM.BD.AfiliadoBD(motorGALBEDEX ?? Motor))
            {
                return bd.SeleccionarAfiliados(filtro);
            }
        }

        /// <summary>
        /// Obtener y validar el valor que envía el front
        /// Solo se podrá añadir dos decimales de precisión
        /// Se toma el valor mas bajo si se envía los siguientes valores: 5997880,3723 ó 5997880.3723 por lo tanto el valor a retornar será  5997880,37
        /// </summary>
        private decimal ObtenerYValidarValor(string valor)
        {
            // This first conversion only checks that the text parses under the current culture;
            // its result is discarded. If it throws, the generic catch below reports an invalid
            // number.
            try {
                Convert.ToDecimal(valor);
                // The text is read twice: once with every '.' turned into ',' and once with every
                // ',' turned into '.'. Under a culture that uses ',' for decimals and '.' for
                // grouping, "5997880.3723" and "5997880,3723" both give 5997880,3723 and
                // 59978803723. The grouping reading is always the larger one, so taking the
                // smaller keeps the decimal reading. No rounding is done here.
                var valor1 = Convert.ToDecimal(valor.Replace(".", ","));
                var valor2 = Convert.ToDecimal(valor.Replace(",", "."));
                var menor = valor1 < valor2 ? valor1 : valor2;
                // Only exactly zero is rejected. Any other value passes, whatever its sign.
                if(menor == 0)
                {
                    throw new ApplicationException("El valor debe ser diferente a cero (0)");
                }
                return menor;
            } 
            catch (ApplicationException ex)
            {
                throw ex;
            }
            catch {
                throw new ApplicationException("El valor debe ser un número válido");
            }
        }

        /// <summary>
        /// Cargar el modelo de vinculación pension API
        /// </summary>
        /// <param name="codNovedad">Identificador de la novedad</param>
        /// <param name="codAfiliado">Identificador del afiliado</param>
        /// <param name="usuarioConfirmar">Usuario que confirma el descuento</param>
        public FendaNo.Modelo.FM.VinculacionPension_M CargarVinculacionPensionMA(decimal codNovedad, decimal codAfiliado, string usuarioConfirmar)
        {
            FendaNo.Modelo.FM.VinculacionPension_M modelo = new FendaNo.Modelo.FM.VinculacionPension_M() { CodNovedad = codNovedad };
            var afiliado = SeleccionarAfiliadoAPI(codAfiliado);
            if (afiliado != null)
            {
                var novVinculacionPensionLista = FMUtilPrc.EjecutarAccionMultiAmbiente(Motor, SeleccionarNovedadVinculacionPensionLista, codNovedad, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Get, "FMNP_CargarNovVinPen", $"codNovedad={codNovedad}");
                // The state catalogue is read through the shared _novPeriodicaBD, so it always
                // comes from this Motor, even in the remote environment.
                var novVinculacionEstadoLista = _novPeriodicaBD.SeleccionarNovedadVinculacionEstadoLista();

                using (EvbeLio.PE.Proceso.PrestacionPrc preProc = new EvbeLio.PE.Proceso.PrestacionPrc(Motor))
                {
                    var accion = preProc.AccionEsquemaPensionadosApi(11, new EvbeLio.PE.Modelo.AccionEsquemaPensionados_M()
                    {
                        CodTipoDocumento = afiliado.CODTIPODOCUMENTO,
                        NumeroDocumento = afiliado.NUMERODOCUMENTO
                    });
                    // A null list from the pension service is treated as having no entitlements.
                    var pensionadoInfoLista = accion.PensionadoInfoLista ?? new List<EvbeLio.PE.Modelo.PensionadoInfo_M>();
                    var vinculacionPensionLista = new List<FendaNo.Modelo.FM.VinculacionPensionItem_M>();
                    foreach (var item in pensionadoInfoLista)
                    {
                        var vinculacionPensionItem = new FendaNo.Modelo.FM.VinculacionPensionItem_M()
                        {
                            PensionadoInfo = new FendaNo.Modelo.FM.PensionadoInfo_M()
                            {
                                NumVinculacion = item.NumVinculacion, CodEmpleado = item.CodEmpleado, CodTipoPrestacion = item.CodTipoPrestacion, TipoPrestacion = item.TipoPrestacion,
                                FechaIngresoEmpresa = item.FechaIngresoEmpresa, CodVinculacionEstado = item.CodVinculacionEstado, VinculacionEstado = item.VinculacionEstado,
                                TipoDocumento = item.TipoDocumento, NumDocumento = item.NumDocumento, CodPrestacion = item.CodPrestacion, NombreCompleto = item.NombreCompleto
                            },
                            Asociada = novVinculacionPensionLista.Exists(x => x.NUMVINCULACIONPENSION == item.NumVinculacion)
                        };
                        // Entitlements not linked to the novedad get state 0 and an empty state
                        // name. A state code missing from the catalogue also gets an empty name.
                        vinculacionPensionItem.CodNovedadVinculacionEstado = novVinculacionPensionLista
                            .FirstOrDefault(x => x.NUMVINCULACIONPENSION == item.NumVinculacion)
                            ?.CODNOVEDADVINCULACIONESTADO ?? 0;
                        vinculacionPensionItem.NovedadVinculacionEstado = novVinculacionEstadoLista
                            .FirstOrDefault(x => x.CODNOVEDADVINCULACIONESTADO == vinculacionPensionItem.CodNovedadVinculacionEstado)
                            ?.NOVEDADVINCULACIONESTADO ?? "";
                        vinculacionPensionLista.Add(vinculacionPensionItem);
                    }
                    modelo.VinculacionPensionLista = vinculacionPensionLista;
                }
                modelo.EsPensionados = EvbeLio.PP.Proceso.PensionadoPrc.EsEsquemaPensionado(Motor);
                if (modelo.EsPensionados)
                {
                    using (EvbeLio.PP.Proceso.PensionadoConsultaPrc pensionadoConsultaPrc = new EvbeLio.PP.Proceso.PensionadoConsultaPrc(Motor))
                    {
                        var usuariosConfirmar = pensionadoConsultaPrc.BuscarCoordinadorUsuarioConfirmar();
                        // The user may confirm when listed as a coordinator confirmer or when
                        // named in usuarioConfirmar. This is evaluated only under the pension
                        // schema; otherwise EsUsuarioConfirmar keeps its default.
                        modelo.EsUsuarioConfirmar = (usuariosConfirmar != null && usuariosConfirmar.Any(x => x == Motor.Certificado.Usuario)) || usuarioConfirmar == Motor.Certificado.Usuario;
                    }
                }
            }
            return modelo;
        }

        /// <summary>
        /// Selecciona una lista de novedades de vinculación pensión
        /// </summary>
        /// <param name="codNovedad">Identificador de la novedad</param>
        /// <param name="motorGALBEDEX">Base de datos del GALBEDEX</param>
        public List<FendaNo.Modelo.FM.NovedadVinculacionPension_MFM> SeleccionarNovedadVinculacionPensionLista(decimal codNovedad, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using(EvbeLio.FM.BD.NovPeriodicaBD bd = new EvbeLio.FM.BD.NovPeriodicaBD(motorGALBEDEX ?? Motor))
            {
                return bd.SeleccionarNovedadVinculacionPensionLista(codNovedad);
            }
        }

        /// <summary>
        /// Agregar una novedad vinculacion pension API
        /// </summary>
        /// <param name="codNovedad">Identificador de la novedad</param>
        /// <param name="numVinculacion">Identificador de la vinculación de pensión</param>
        public void AgregarNovedadVinculacionPensionMA(decimal codNovedad, decimal numVinculacion)
        {
            var modelo = new FendaNo.Modelo.FM.AgregarNovedadVinculacionPensionIn_M() { CodNovedad = codNovedad, NumVinculacion = numVinculacion };
            FMUtilPrc.EjecutarAccionMultiAmbiente(Motor, AgregarNovedadVinculacionPension, modelo, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Post, "FMNP_AgregarNovVinPen", "");
        }

        /// <summary>
        /// Agregar una novedad vinculacion pension
        /// </summary>
        /// <param name="modeloIn">Datos de entrada</param>
        /// <param name="motorGALBEDEX">Base de datos del GALBEDEX</param>
        public void AgregarNovedadVinculacionPension(FendaNo.Modelo.FM.AgregarNovedadVinculacionPensionIn_M modeloIn, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (EvbeLio.FM.BD.NovPeriodicaBD bd = new EvbeLio.FM.BD.NovPeriodicaBD(motorGALBEDEX ?? Motor))
            {
                // Each link change reads the stored novedad first, so the historic-state rule uses
                // the persisted ESTADO.
                var novPeriodica = bd.Seleccionar(modeloIn.CodNovedad);
                this.ValidarEditarNovedadVinculacionPension(novPeriodica);
                bd.AgregarNovedadVinculacionPension(modeloIn.CodNovedad, modeloIn.NumVinculacion);
            }
        }

        /// <summary>
        /// Eliminar una novedad vinculacion pension API
        /// </summary>
        /// <param name="codNovedad">Identificador de la novedad</param>
        /// <param name="numVinculacion">Identificador de la vinculación de pensión</param>
        public void EliminarNovedadVinculacionPensionMA(decimal codNovedad, decimal numVinculacion)
        {
            var modelo = new FendaNo.Modelo.FM.EliminarNovedadVinculacionPensionIn_M() { CodNovedad = codNovedad, NumVinculacion = numVinculacion };
            FMUtilPrc.EjecutarAccionMultiAmbiente(Motor, EliminarNovedadVinculacionPension, modelo, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Delete, "FMNP_EliminarNovVinPen", "");
        }

        /// <summary>
        /// Eliminar una novedad vinculacion pension
        /// </summary>
        /// <param name="modeloIn">Datos de entrada</param>
        public void EliminarNovedadVinculacionPension(FendaNo.Modelo.FM.EliminarNovedadVinculacionPensionIn_M modeloIn, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using(EvbeLio.FM.BD.NovPeriodicaBD bd = new EvbeLio.FM.BD.NovPeriodicaBD(motorGALBEDEX ?? Motor))
            {
                var novPeriodica = bd.Seleccionar(modeloIn.CodNovedad);
                this.ValidarEditarNovedadVinculacionPension(novPeriodica);
                bd.EliminarNovedadVinculacionPension(modeloIn.CodNovedad, modeloIn.NumVinculacion);
            }
        }

        /// <summary>
        /// Cambiar el estado de una novedad vinculacion pension API
        /// </summary>
        /// <param name="codNovedad">Identificador de la novedad</param>
        /// <param name="numVinculacion">Identificador de la vinculación de pensión</param>
        /// <param name="codEstado">Identificador del estado</param>
        public void CambiarEstadoNovedadVinculacionPensionMA(decimal codNovedad, decimal numVinculacion, decimal codEstado)
        {
            var modelo = new EvbeLio.FM.Modelo.CambiarEstadoNovedadVinculacionPensionIn_M()
            { CodNovedad = codNovedad, NumVinculacion = numVinculacion, CodEstado = codEstado};
            FMUtilPrc.EjecutarAccionMultiAmbiente(Motor, CambiarEstadoNovedadVinculacionPension, modelo, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Put, "FMNP_CambiarEstadoNovVinPen", "");
        }

        /// <summary>
        /// Cambiar el estado de una novedad vinculacion pension
        /// </summary>
        /// <param name="modeloIn">Datos de entrada</param>
        public void CambiarEstadoNovedadVinculacionPension(EvbeLio.FM.Modelo.CambiarEstadoNovedadVinculacionPensionIn_M modeloIn, EVROLIN.HG.BD.Motor motorGALBEDEX = null)
        {
            using (EvbeLio.FM.BD.NovPeriodicaBD bd = new EvbeLio.FM.BD.NovPeriodicaBD(motorGALBEDEX ?? Motor))
            {
                var novPeriodica = bd.Seleccionar(modeloIn.CodNovedad);
                this.ValidarEditarNovedadVinculacionPension(novPeriodica);
                bd.CambiarEstadoNovedadVinculacionPension(modeloIn.CodNovedad, modeloIn.NumVinculacion, modeloIn.CodEstado);
            }
        }

        /// <summary>
        /// Validar si se puede editar la novedad vinculación pensión
        /// </summary>
        /// <param name="novPeriodica">Modelo de novedad</param>
        private void ValidarEditarNovedadVinculacionPension(FendaNo.Modelo.FM.NovPeriodica_MFM novPeriodica)
        {
            if (novPeriodica.ESTADO == "H")
            {
                throw new ApplicationException("No se puede editar una novedad historica");
            }
        }
    }
}
