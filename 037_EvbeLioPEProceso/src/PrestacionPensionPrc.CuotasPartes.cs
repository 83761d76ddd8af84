/*
 * Manages a pension benefit's cuotas partes (the share owed by each fund) and the checks run
 * before a benefit moves on. CargarCuotasPartes loads per-fund rows from _prestacionPensionBD,
 * filtered by the fund codes of ListaFondosPrivados. It labels each row and, for rows still in
 * consultation, sets a response state and traffic-light colour from day thresholds kept in
 * aliases. Other methods fetch the stored report file, build a filing number, and validate
 * documents, beneficiary percentages and state transitions. Most read configuration through Motor
 * and report failure by throwing ApplicationException.
 */
using ClosedXML.Excel;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;
using FendaNo.Modelo.PE;
using FiltroPensionItem = EvbeLio.PE.Modelo.FiltroPensionItem;
using FendaNo.Modelo.Particular.PE;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using PensionSilencioAdmin_MPE = EvbeLio.PE.Modelo.PensionSilencioAdmin_MPE;
using PrestacionDocumentoPension = EvbeLio.PE.Modelo.PrestacionDocumentoPension;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using AliasNumeroDet_MH = EvbeLio.PP.Modelo.AliasNumeroDet_MH;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionPensionPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Returns the fund rows for the benefit with EstadoGestion, EstadoRespuesta and
        /// ColorSemaforo filled in. If either threshold alias is empty or missing, the list comes
        /// back untouched.
        /// </summary>
        public List<CuotasPartesInfo> CargarCuotasPartes(decimal codPrestacion)
        {
            #region configuraciones

            // Only these fund codes are passed to the data layer as the filter for the load.
            List<decimal> listaCodigosFondos = ListaFondosPrivados();

            #endregion

            #region cargar cuotas partes

            var cuotaPartesLista = _prestacionPensionBD.CargarCuotasPartes(codPrestacion, listaCodigosFondos);

            // Status codes 1 to 5 map to display labels. Any other code, and a null status, falls
            // into "Pendiente" below.
            var diccionarioEstados = new Dictionary<decimal, string>
            {
                { 1, "En Consulta" },
                { 2, "Aceptada" },
                { 3, "Negada" },
                { 4, "Con Observaciones" },
                { 5, "Silencio Administrativo" }
            };

            // Each alias key is a day threshold. Its value is the state or colour that applies
            // once that many days have passed.
            var mapaEstadoRespuesta = Motor.LeerAliasNumero("PREPEN_CUOPARSEM_EST");
            var mapaColorSemaforo = Motor.LeerAliasNumero("PREPEN_CUOPARSEM_COL");

            if (mapaEstadoRespuesta == null || !mapaEstadoRespuesta.Any()
                || mapaColorSemaforo == null || !mapaColorSemaforo.Any())
            {
                // Returning early here leaves EstadoGestion unset on every row, not only the
                // semaphore fields.
                return cuotaPartesLista;
            }

            // These projections are deferred, so the sort and the Convert.ToInt32 of each key run
            // again inside the loop at each LastOrDefault. A non-integer key throws there, not
            // here.
            var mapaInternoEstadoRespuesta = mapaEstadoRespuesta.OrderBy(x => x.Key)
                                                                         .Select(x => new
                                                                         {
                                                                             Dias = Convert.ToInt32(x.Key),
                                                                             Estado = x.Value
                                                                         });

            var mapaInternoColorSemaforo = mapaColorSemaforo.OrderBy(x => x.Key)
                                                                     .Select(x => new
                                                                     {
                                                                         Dias = Convert.ToInt32(x.Key),
                                                                         Color = x.Value
                                                                     });

            foreach (var item in cuotaPartesLista)
            {
                // Configuration rows are skipped but still returned in the list to the caller.
                if (item.CodFondo == -1)
                {
                    // Lo que viene en la lista son las configuraciones para indicar estado y color en caso de no recibir respuesta de un CP
                    continue;
                }

                if (item.Estado == null || !diccionarioEstados.ContainsKey(item.Estado.Value))
                    item.EstadoGestion = "Pendiente";
                else if (!diccionarioEstados.ContainsKey(item.Estado.Value))
                    item.EstadoGestion = "Estado Desconocido";
                else
                    item.EstadoGestion = diccionarioEstados[item.Estado.Value];

                // Only rows with status 1 ("En Consulta") and a delivery date get a response state
                // and colour. All other rows keep whatever those fields already held.
                if ((item.Estado == null || item.Estado.Value != 1) || item.FechaEntrega == null)
                {
                    continue;
                }

                // Day count from the delivery date up to today, as computed by
                // Fecha.DiferenciaDias.
                var diasHabiles = Fecha.DiferenciaDias(item.FechaEntrega.Value, DateTime.Today);

                // Picks the last threshold in key order that is not above the day count. With
                // thresholds 0, 5 and 10 and a count of 7, the entry at 5 applies. A count below
                // every threshold yields null.
                item.EstadoRespuesta = mapaInternoEstadoRespuesta.LastOrDefault(x => x.Dias <= diasHabiles)?.Estado;

                item.ColorSemaforo = mapaInternoColorSemaforo.LastOrDefault(x => x.Dias <= diasHabiles)?.Color;
            }

            return cuotaPartesLista;

            #endregion
        }

        /// <summary>
        /// El método "ListaFondosPrivados" devuelve una lista de códigos de fondos privados. 
        /// Estos códigos se obtienen de dos fuentes: la configuración de la prestación de pensión (parámetro "CODFONCOLPENSIONES") y un array decimal obtenido de un método llamado "ObtenerArrayDecimal" que recibe como parámetros "CODFONPRIVADO" y otro parámetro vacío. 
        /// Estos códigos de fondos privados se utilizan en la sección de cargar cuotas partes de la prestación del trabajador.
        /// </summary>
        public List<decimal> ListaFondosPrivados()
        {
            #region configuraciones

            // The Colpensiones codes are converted lazily. A bad entry in that configuration
            // throws when AddRange enumerates it below.
            IEnumerable<decimal> listaCodigosFondosPrivados = CodigosFondoColpensiones(Motor);

            var codFondos = ObtenerArrayDecimal("CODFONPRIVADO", "");

            // Añadir los nuevos códigos de fondos privados a la lista
            List<decimal> listaCodigosFondos = codFondos.ToList();

            // CODFONPRIVADO codes come first, then the Colpensiones codes. Duplicates between the
            // two sources are kept.
            listaCodigosFondos.AddRange(listaCodigosFondosPrivados);

            #endregion

            return listaCodigosFondos;
        }

        /// <summary>
        /// Returns the file of the cuotas partes request linked to the benefit through
        /// CODPETICIONCP. Without that link the result is an empty CuotasPartesReporte.
        /// </summary>
        public CuotasPartesReporte CargarCuotasPartesReporte(decimal codPrestacion)
        {
            CuotasPartesReporte cuotasPartes = new CuotasPartesReporte();

            // The ReporteBD is opened for this call and disposed when the block ends.
            using (var _reporteBD = new ReporteBD(Motor))
            {
                PrestacionPension_MPE prestacionPension = SeleccionarPrestacionPension(codPrestacion);

                if (prestacionPension.CODPETICIONCP.HasValue)
                {
                    PeticionArchivo_M oPeticionArchivo = _reporteBD.SeleccionarPeticionArchivo(prestacionPension.CODPETICIONCP.Value);

                    #region Asignar datos a cuotasPartes
                    cuotasPartes.CodReporte = oPeticionArchivo.CODPETICION;
                    cuotasPartes.Reporte = oPeticionArchivo.NOMBREARCHIVOCORTO;
                    cuotasPartes.Estado = oPeticionArchivo.ESTADO;
                    cuotasPartes.Archivo = oPeticionArchivo.ARCHIVO;
                    cuotasPartes.ArchivoByte = oPeticionArchivo.ARCHIVOBYTE;
                    #endregion
                }
            }

            return cuotasPartes;
        }

        /// <summary>
        /// Returns the silencio administrativo document for the benefit. A file stored by path and
        /// name takes precedence over a file request code. With neither, or no record at all, the
        /// result is an empty CuotasPartesReporte.
        /// </summary>
        public CuotasPartesReporte CargarCuotasPartesReporteSilencioAdmin(decimal codPrestacion)
        {
            CuotasPartesReporte cuotasPartes = new CuotasPartesReporte();

            using (var _reporteBD = new ReporteBD(Motor))
            {
                PensionSilencioAdmin_MPE pensionSilencioAdmin = _prestacionPensionBD.SeleccionarPensionSilencioAdmin(codPrestacion);

                if (pensionSilencioAdmin != null)
                {
                    if (!string.IsNullOrWhiteSpace(pensionSilencioAdmin.NOMBREARCHIVO) && !string.IsNullOrWhiteSpace(pensionSilencioAdmin.RUTAARCHIVO))
                    {
                        RepositorioNASPrc nasPrc = new RepositorioNASPrc();
                        // The bytes and their Base64 form both come from RepositorioNASPrc, and
                        // both are stored in the result.
                        byte[] pdfBytes = nasPrc.DescargarDocumentoByteArray(pensionSilencioAdmin.RUTAARCHIVO, pensionSilencioAdmin.NOMBREARCHIVO);
                        string pdfBase64 = nasPrc.DescargarDocumentoBase64(pdfBytes, pensionSilencioAdmin.NOMBREARCHIVO);

                        // The report configuration is read only after the file has been
                        // downloaded. A missing or zero PREPEN_REP_SILADM therefore throws after
                        // that download.
                        decimal codigoConfiguracion = Convert.ToDecimal(Motor.LeerConfiguracion2("PREPEN_REP_SILADM", "0"));

                        if (codigoConfiguracion == 0)
                            throw new ApplicationException("No ha configurado el reporte de silencio administrativo. Configuración: PREPEN_REP_SILADM");

                        Reporte_MPE reporte = _reporteBD.Seleccionar(codigoConfiguracion);

                        #region Asignar datos a cuotasPartes
                        // If no report row exists for the configured code, the result falls back
                        // to code 0 and a fixed report name.
                        cuotasPartes.CodReporte = reporte?.CODREPORTE ?? 0;
                        cuotasPartes.Reporte = reporte?.REPORTE ?? "Reporte Silencio Administrativo";
                        // A file taken from the repository is always reported with state "T",
                        // unlike the request branch, which copies the request's own state.
                        cuotasPartes.Estado = "T";
                        cuotasPartes.Archivo = pdfBase64;
                        cuotasPartes.ArchivoByte = pdfBytes;
                        #endregion
                    }
                    else if (pensionSilencioAdmin.CODPETICION.HasValue)
                    {
                        // Used only when the repository path or name is blank. The file then comes
                        // from the stored file request, as in CargarCuotasPartesReporte.
                        PeticionArchivo_M oPeticionArchivo = _reporteBD.SeleccionarPeticionArchivo(pensionSilencioAdmin.CODPETICION.Value);

                        #region Asignar datos a cuotasPartes
                        cuotasPartes.CodReporte = oPeticionArchivo.CODPETICION;
                        cuotasPartes.Reporte = oPeticionArchivo.NOMBREARCHIVOCORTO;
                        cuotasPartes.Estado = oPeticionArchivo.ESTADO;
                        cuotasPartes.Archivo = oPeticionArchivo.ARCHIVO;
                        cuotasPartes.ArchivoByte = oPeticionArchivo.ARCHIVOBYTE;
                        #endregion
                    }
                }
            }

            return cuotasPartes;
        }

        /// <summary>
        /// Deletion is delegated entirely to the data layer for the fund and benefit pair.
        /// </summary>
        public void EliminarDocumentoCuotaParte(decimal codFondo, decimal codPrestacion)
        {
            _prestacionPensionBD.EliminarDocumentoCuotaParte(codFondo, codPrestacion);
        }

        /// <summary>
        /// Builds the filing number from five parts in order: entity acronym, today's date as
        /// yyyyMMdd, pension type acronym, procedure type acronym and the benefit code. For
        /// example, acronyms "E", "V" and "R" with code 57 give "E", the eight date digits, then
        /// "VR57".
        /// </summary>
        public string ObtenerNumeroRadicado(decimal codPrestacion)
        {
            Prestacion_MPE prestacion = _prestacionPensionBD.SeleccionarPrestacion(codPrestacion);
            PrestacionPension_MPE prestacionPension = _prestacionPensionBD.SeleccionarPrestacionPension(codPrestacion);
            Entidad_MH entidad = SeleccionarEntidad(prestacion.CODENTIDAD);
            TipoPension_MPE tipoPension = SeleccionarTipoPension(prestacionPension.CODTIPOPENSION);
            TipoTramitePension_MPE tipoTramite = SeleccionarTipoTramite(prestacionPension.CODTIPOTRAMITEPENSION);
            string radicadoTemporal = entidad.SIGLA + DateTime.Now.ToString("yyyyMMdd") + tipoPension.SIGLA + tipoTramite.SIGLA;
            // The "#0" format writes the code with no decimal places.
            radicadoTemporal += codPrestacion.ToString("#0");
            return radicadoTemporal;
        }

        /// <summary>
        /// Runs the required-document check first and throws if it fails. Only then does it check
        /// documents tied to beneficiaries.
        /// </summary>
        public void ValidarSolicitud(decimal codPrestacion, decimal codTipoPension, decimal? codTipoPenConvertir = null)
        {
            using (PrestacionDocumentoPrc oPrestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
            {
                bool documentosValidos = oPrestacionDocumentoPrc.ValidarDocumentosPrestacionPension(codPrestacion, codTipoPension, codTipoPenConvertir);

                if (!documentosValidos)
                    throw new ApplicationException("Debe incluir los documentos obligatorios.");

                ValidarDocumentosPensionBeneficiario(codPrestacion, codTipoPension);
            }
        }

        /// <summary>
        /// For each beneficiary whose kinship code is in the HIJOS list ("3,4" by default), checks
        /// every document the benefit lacks (Existe == 0). A beneficiary whose age falls in that
        /// document's configured range makes the method throw.
        /// </summary>
        public void ValidarDocumentosPensionBeneficiario(decimal codPrestacion, decimal? codTipoPension = null)
        {
            using (SolicitudPrestacionPensionPrc oSolicitudPPensionPrc = new SolicitudPrestacionPensionPrc(Motor))
            {
                using (PrestacionDocumentoPrc oPrestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    List<PensionBeneficiario> ListaBeneficiario = oSolicitudPPensionPrc.SeleccionarListaBeneficiario(codPrestacion, false);

                    // With no beneficiaries, documents are not loaded and nothing is checked.
                    if (ListaBeneficiario.Any())
                    {
                        List<PrestacionDocumentoPension> documentos = oPrestacionDocumentoPrc.CargarDocumentosPension(codPrestacion, codTipoPension);
                        decimal[] hijos = ObtenerArrayDecimal("HIJOS", "3,4");
                        foreach (var beneficiario in ListaBeneficiario.FindAll(x => hijos.Contains(x.CODPARENTESCO)))
                        {
                            string strAlias = string.Empty;
                            foreach (var documento in documentos.FindAll(x => x.Existe == 0))
                            {
                                // Beneficiaries with a disability use the PENBENDOCOBLINV age
                                // ranges. All others use PENBENDOCOBL. A document with no alias
                                // entry is not required.
                                if (beneficiario.TIENEDISCAPACIDAD == "S")
                                {
                                    strAlias = Motor.LeerAliasNumero("PENBENDOCOBLINV", documento.CodTipoDocumento.ToString(), "");
                                    if (!string.IsNullOrEmpty(strAlias))
                                        ValidarRangoEdad(strAlias, (decimal)beneficiario.EDAD, "Al relacionar un beneficiario con discapacidad es obligatorio aportar " + documento.TipoDocumento + " ");
                                }
                                else
                                {
                                    strAlias = Motor.LeerAliasNumero("PENBENDOCOBL", documento.CodTipoDocumento.ToString(), "");
                                    if (!string.IsNullOrEmpty(strAlias))
                                        ValidarRangoEdad(strAlias, (decimal)beneficiario.EDAD, "Al relacionar un beneficiario mayor de edad es obligatorio aportar " + documento.TipoDocumento + " ");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the payment percentages of the benefit's beneficiaries in order: each at least 1,
        /// a total of exactly 100, a configured kinship combination that matches, and the
        /// per-kinship share rules of that combination. The first failure throws, and an empty list
        /// passes.
        /// </summary>
        public void ValidarPorcentajeBeneficiario(decimal codPrestacion)
        {
            List<PensionBeneficiario> ListaBeneficiario = _prestacionPensionBD.SeleccionarBeneficiarioLista(codPrestacion, true);

            if (ListaBeneficiario.Any())
            {
                // A null percentage counts as below 1 and is rejected here, so the later sums see
                // only real values.
                if (ListaBeneficiario.Any(x => x.PORCENTAJEPAGO == null || x.PORCENTAJEPAGO.Value < 1))
                    throw new ApplicationException("No puede asignar porcentajes menores a 1%");

                decimal TotalPorcentaje = ListaBeneficiario.Sum(x => x.PORCENTAJEPAGO.GetValueOrDefault());

                if (TotalPorcentaje != 100)
                    throw new ApplicationException("El porcentaje total asignado a los beneficiarios debe ser igual a 100%");

                // One entry per beneficiary, so repeated kinship codes stay repeated. Two children
                // with code 3 and a spouse with code 1 give "1,3,3" once sorted.
                List<string> parentescosLista = ListaBeneficiario.Select(x => x.CODPARENTESCO.ToString()).ToList();

                var listaPorcentajes = _prestacionPensionBD.SeleccionarPensionPorcentajeControlLista();

                // Each combination's rows are joined in the order the data layer returns them.
                // That joined list must equal the beneficiaries' sorted, comma-joined codes
                // exactly.
                var combinacionAplica = listaPorcentajes.GroupBy(x => x.COMBINACION)
                    .Select(x => new
                    {
                        Combinacion = x.Key,
                        Orden = x.Min(y => y.ORDEN),
                        ParentescoLista = string.Join(",", x.Select(y => y.PARENTESCOLISTA))
                    })
                    .FirstOrDefault(x =>
                    {
                        string[] arrayParentectoBeneficiario = parentescosLista.OrderBy(z => z).ToArray();
                        string joinParentectoBeneficiario = string.Join(",", arrayParentectoBeneficiario);
                        return x.ParentescoLista == joinParentectoBeneficiario;
                    });

                if (combinacionAplica == null)
                    throw new ApplicationException("La combinación de parentescos agregados no ha sido configurada, por lo tanto no se pueden validar los porcentajes");

                // Each row of the matched combination covers a set of kinship codes. Their
                // beneficiaries must together hold exactly PORCENTAJEVALIDO.
                foreach (var item in listaPorcentajes.Where(x => x.COMBINACION == combinacionAplica.Combinacion))
                {
                    var arrayParentescoItem = item.PARENTESCOLISTA.Split(',');
                    var beneficiariosItem = ListaBeneficiario.Where(x => arrayParentescoItem.Contains(x.CODPARENTESCO.ToString()));
                    var totalPorcentajeItem = beneficiariosItem.Sum(x => x.PORCENTAJEPAGO);

                    if (totalPorcentajeItem != item.PORCENTAJEVALIDO)
                        throw new ApplicationException("El porcentaje asignado al tipo de beneficiario (" + item.PARENTESCO + ") no es válido");

                    // Equal parts allow a spread of one point around the integer average. For
                    // example, 100 split among 3 gives 33.33, rounded to 33, so each share must
                    // lie between 32 and 34. Shares of 33.33, 33.33 and 33.34 pass.
                    if (item.PARTESIGUALES == "S")
                    {
                        var promedio = Convert.ToInt32(totalPorcentajeItem / beneficiariosItem.Count());
                        var promedioMin = promedio - 1;
                        var promedioMax = promedio + 1;
                        if (beneficiariosItem.Any(x => x.PORCENTAJEPAGO < promedioMin || x.PORCENTAJEPAGO > promedioMax))
                            throw new ApplicationException("El porcentaje para los beneficiarios del tipo (" + item.PARENTESCO + ") debe ser equitativo");
                    }
                }
            }
        }

        /// <summary>
        /// The range is a "min-max" string with both ends inclusive. The check throws when the
        /// whole-number part of the age falls inside it. With "18-25", an age of 20.7 is taken as
        /// 20 and throws. A range whose max is below its min is empty and never throws.
        /// </summary>
        void ValidarRangoEdad(string rangoedad, decimal edad, string mensaje)
        {
            if (!string.IsNullOrEmpty(rangoedad))
            {
                decimal minimoedad = Convert.ToDecimal(rangoedad.Split('-')[0]);
                decimal maximaedad = Convert.ToDecimal(rangoedad.Split('-')[1]);

                var varRangoEdad = Enumerable.Range((int)minimoedad, Math.Max(0, (int)maximaedad - (int)minimoedad + 1));
                if (varRangoEdad.Contains((int)edad))
                    throw new ApplicationException(mensaje);
            }
        }
        /// <summary>
        /// Does nothing when the beneficiary does not exist. A blank value clears the stored
        /// percentage to null.
        /// </summary>
        public void ActualizarPorcentaje(decimal codPensionBeneficiario, string porcentaje)
        {
            PensionBeneficiario pensionBeneficiario = _prestacionPensionBD.SeleccionarPensionBeneficiario(codPensionBeneficiario);

            if (pensionBeneficiario != null)
            {
                if (!string.IsNullOrWhiteSpace(porcentaje))
                {
                    decimal porcentajeValido = ObtenerPorcentajeValido(porcentaje);
                    _prestacionPensionBD.ActualizarPorcentaje(codPensionBeneficiario, porcentajeValido);
                }
                else
                {
                    _prestacionPensionBD.ActualizarPorcentaje(codPensionBeneficiario, null);
                }
            }
        }

        /// <summary>
        /// The first conversion only checks that the text parses under the current culture. The
        /// value itself is then read twice, once with comma and once with point as the separator,
        /// and the smaller reading is kept. For example, "12.5" reads as 12.5 one way and as 125
        /// where the point is a group separator, so 12.5 is returned. The value is not
        /// range-checked here. The 1% floor and 100% total are enforced in
        /// ValidarPorcentajeBeneficiario.
        /// </summary>
        decimal ObtenerPorcentajeValido(string valor)
        {
            try
            {
                Convert.ToDecimal(valor);

                decimal porcentajeConComa = Convert.ToDecimal(valor.Replace(".", ","));
                decimal porcentajeConPunto = Convert.ToDecimal(valor.Replace(",", "."));

                return porcentajeConComa < porcentajeConPunto ? porcentajeConComa : porcentajeConPunto;
            }
            catch
            {
                throw new ApplicationException("El valor debe ser númerico y estar entre 1 y 100");
            }
        }

        /// <summary>
        /// Loads the documentary validation list. It passes the data layer a flag and an "IN (...)"
        /// fragment of procedure states.
        /// </summary>
        public List<FiltroPensionItem> CargarFiltroValidacionDocumental(FiltroPensionViewModel filtro)
        {
            bool verTodos;

            // If the permission check returns normally, verTodos is false. Any exception from it
            // sets verTodos to true.
            try
            {
                Motor.Seguridad.Permiso("FiltroPensionValDocumentos", "S");
                verTodos = false;
            }
            catch
            {
                verTodos = true;
            }

            // Both state lists are comma-separated configuration values and default to "0".
            string estadosConsulta = ConfiguracionPrestacionPension(Motor, "ESTVALDOCCON", "0");
            string estadosGesion = ConfiguracionPrestacionPension(Motor, "ESTVALDOCGES", "0");
            string estadosTramite = "";
            // "G" selects management states, "C" selects consultation states, and any other value
            // selects both. For example, "1,2" and "5" give "IN (1,2,5)".
            if (filtro.TipoConsulta == "G")
            {
                estadosTramite = "IN (" + estadosGesion + ")";
            }
            else if (filtro.TipoConsulta == "C")
            {
                estadosTramite = "IN (" + estadosConsulta + ")";
            }
            else
            {
                estadosTramite = "IN (" + estadosConsulta + "," + estadosGesion + ")";
            }

            return _prestacionPensionBD.CargarFiltroValidacionDocumental(filtro, verTodos, estadosTramite);
        }

        /// <summary>
        /// Benefits in pension category 3 must have every beneficiary percentage above zero and a
        /// total of 100. For every benefit, any listed fund history without a salary fails
        /// approval.
        /// </summary>
        public void ValidarAprobacion(decimal codPrestacion)
        {
            PrestacionPension_MPE prestacionPension = SeleccionarPrestacionPension(codPrestacion);
            TipoPension_MPE tipoPension = SeleccionarTipoPension(prestacionPension.CODTIPOPENSION);

            if (tipoPension.CODCATEGORIAPENSION == 3)
            {
                var porcentaje = ValidarBeneficiariosMayorACero(codPrestacion);
                if (!porcentaje)
                    throw new ApplicationException("Debe asociar un porcentaje a cada beneficiario.");

                var totalporcentaje = ValidarBeneficiariosPorcentajeTotal(codPrestacion);
                if (!totalporcentaje)
                    throw new ApplicationException("La suma del porcentaje de todos los beneficiarios asociados debe ser igual a 100%.");
            }

            List<HistoriaFondoPrivado_M> listaHistoriaFondosPrivados = CargarHistoriaFondosPrivados(codPrestacion);
            // A null fund history list is accepted without error.
            if (listaHistoriaFondosPrivados != null && listaHistoriaFondosPrivados.Any(x => x.Salario == null))
            {
                throw new ApplicationException("Todos los fondos privados y públicos deben tener asociado un salario");
            }
        }

        /// <summary>
        /// Null percentages count as zero. No beneficiaries returns false, so category 3 approval
        /// requires at least one.
        /// </summary>
        public bool ValidarBeneficiariosPorcentajeTotal(decimal codPrestacion)
        {
            List<PensionBeneficiario> ListaBeneficiario = _prestacionPensionBD.SeleccionarBeneficiarioLista(codPrestacion, true);

            if (ListaBeneficiario != null && ListaBeneficiario.Any())
                return ListaBeneficiario.Sum(x => x.PORCENTAJEPAGO.GetValueOrDefault()) == 100;

            return false;
        }

        /// <summary>
        /// Allowed when the benefit's current state code appears in the comma list of the PENESTEFE
        /// alias for the given entry. Codes are compared as exact strings, so spaces after the
        /// commas keep a code from matching.
        /// </summary>
        public bool ValidarEstadoEfecto(decimal codPrestacion, string codEntrada)
        {
            PrestacionPension_MPE prestacionPension = SeleccionarPrestacionPension(codPrestacion);
            using (PrestacionPrc _oPrestacionPrc = new PrestacionPrc(Motor))
            {
                AliasNumeroDet_MH oAlias = _oPrestacionPrc.SeleccionarAlias("PENESTEFE", codEntrada);

                if (oAlias == null)
                    throw new ApplicationException("Debe parametrizar el alias PENESTEFE-" + codEntrada + " para identificar si puede ejecutar la acción con el estado actual de la prestación");

                string[] salidas = oAlias.CODSALIDA.Split(',');

                return salidas.Any(x => x == prestacionPension.CODESTADOPRESTACIONPENSION.ToString());
            }

        }

        /// <summary>
        /// True only when there is at least one beneficiary and none has a zero or null percentage.
        /// </summary>
        public bool ValidarBeneficiariosMayorACero(decimal codPrestacion)
        {

            List<PensionBeneficiario> ListaBeneficiario = _prestacionPensionBD.SeleccionarBeneficiarioLista(codPrestacion, true);

            if (ListaBeneficiario != null && ListaBeneficiario.Any())
                return !ListaBeneficiario.Any(x => x.PORCENTAJEPAGO.GetValueOrDefault() == 0);

            return false;
        }

        /// <summary>
        /// Reads entry configuracionPrestacion of the PREPENCONF alias. A missing entry or blank
        /// output yields valorDefecto.
        /// </summary>
        public static string ConfiguracionPrestacionPension(EVROLIN.HG.BD.Motor motor, string configuracionPrestacion, string valorDefecto = "")
        {
            using (PrestacionBD _oPrestacionBD = new PrestacionBD(motor))
            {
                AliasNumeroDet_MH _oPasoParametrizacion = _oPrestacionBD.SeleccionarAlias("PREPENCONF", configuracionPrestacion);
                if (_oPasoParametrizacion != null)
                {
                    if (!string.IsNullOrWhiteSpace(_oPasoParametrizacion.CODSALIDA))
                    {
                        return _oPasoParametrizacion.CODSALIDA;
                    }
                }

                return valorDefecto;
            }
        }

        /// <summary>
        /// Fund codes listed in CODFONCOLPENSIONES, empty entries dropped. The configuration is
        /// read and split at once; each code is converted with Convert.ToDecimal only when the
        /// result is enumerated, so a non-numeric code throws at that point.
        /// </summary>
        public static IEnumerable<decimal> CodigosFondoColpensiones(EVROLIN.HG.BD.Motor motor)
        {
            return ConfiguracionPrestacionPension(motor, "CODFONCOLPENSIONES", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToDecimal(x));
        }

        /// <summary>
        /// Static form of the PENESTEFE check with its own data-access objects, disposed on exit. A
        /// disallowed state throws only when retornarError is set and the procedure type is 1.
        /// Otherwise it just returns false.
        /// </summary>
        public static bool ValidarEstadoEfecto(EVROLIN.HG.BD.Motor motor, decimal codPrestacion, string codEntrada, bool retornarError)
        {
            using (PrestacionBD _oPrestacionBD = new PrestacionBD(motor))
            {
                using (PrestacionPensionBD _oPrestacionPensionBD = new PrestacionPensionBD(motor))
                {
                    PrestacionPension_MPE prestacion = _oPrestacionPensionBD.SeleccionarPrestacionPension(codPrestacion);
                    AliasNumeroDet_MH oAlias = _oPrestacionBD.SeleccionarAlias("PENESTEFE", codEntrada);

                    if (oAlias == null)
                        throw new ApplicationException("Debe parametrizar el alias PENESTEFE-" + codEntrada + " para identificar si puede ejecuar la acción con el estado actual de la prestación");

                    // CODSALIDA is split without trimming, so each listed code must match the
                    // state's string form exactly.
                    string[] salidas = oAlias.CODSALIDA.Split(',');

                    var resultado = salidas.Any(x => x == prestacion.CODESTADOPRESTACIONPENSION.ToString());

                    if (!resultado && retornarError && prestacion.CODTIPOTRAMITEPENSION == 1)
                        throw new ApplicationException("El estado actual de la prestación no permite la ejecución de esta acción");

                    return resultado;
                }
            }
        }

    }

}
