/*
 * Builds a health-check report by loading check items from the database and filling in each item's
 * value or error according to its kind. CONFIGURACION2 items are resolved through one batch
 * database lookup by identifier, APPSETTINGS items are read from the application configuration by
 * dotted path, and API items are probed with a POST call. The three checks run in a fixed order
 * and share a counter that stamps each check's items with its own Orden, so the final sort groups
 * results by check. A failure on one item is written onto that item, while a failure of a whole
 * check becomes a new error item of that kind.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.Modelo.AH;
using FendaNo.Proceso.HG;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using System.Net.Http;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.HG;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using System.Text.Json;
using FendaNo.Comun;

namespace FendaNo.Proceso.AH
{
    public class ValidacionGeneralPrc:BasePrc
    {
        private readonly ValidacionGeneralBD _validacionGeneralBD;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Shared step counter. Each check raises it by one even when it has no items, so with no
        /// CONFIGURACION2 items the APPSETTINGS items still get 2 and the API items get 3. It is
        /// never reset, so a reused instance keeps counting upward, but the relative order of the
        /// groups stays the same.
        /// </summary>
        private int _orden = 0;
        public ValidacionGeneralPrc(Motor motor, IConfiguration configuration) : base(motor)
        {
            _validacionGeneralBD = new ValidacionGeneralBD(motor);
            _configuration = configuration;
        }

        /// <summary>
        /// The checks only modify items already in the loaded list, so the list must be loaded
        /// before they run.
        /// </summary>
        public async Task<ValidacionGeneral_M> CargarValidacionGeneral()
        {
            ValidacionGeneral_M modelo = new ValidacionGeneral_M();
            modelo.ValidacionGeneralItemLista = _validacionGeneralBD.CargarValidacionGeneralLista();

            ValidacionConfiguraciones(modelo);
            ValidacionAppSettings(modelo);
            await ValidacionAPI(modelo);

            // LINQ OrderBy is a stable sort, so items within a group keep the order they were
            // loaded in. Items of any other kind keep the Orden they were loaded with.
            modelo.ValidacionGeneralItemLista = modelo.ValidacionGeneralItemLista.OrderBy(x=>x.Orden).ToList();
            return modelo;
        }

        private void ValidacionConfiguraciones(ValidacionGeneral_M modelo)
        {
            // The counter is raised before the try, so the fallback error item in the catch gets
            // this check's number as well.
            _orden = _orden + 1;
            try
            {
                var configuracionLista = modelo.ValidacionGeneralItemLista.Where(x => x.Tipo == "CONFIGURACION2");
                if (configuracionLista == null || !configuracionLista.Any())
                    return;

                // All identifiers go to the database in a single query. Each entry returned is
                // keyed by identifier, and its value pairs the setting's value with its
                // description.
                var lista = _validacionGeneralBD.CargarConfiguracion2Lista(configuracionLista.Select(x => x.Identificador));

                foreach (var item in configuracionLista)
                {
                    try
                    {
                        if (lista.Any(x => x.Key == item.Identificador))
                        {
                            var configuracion = lista.FirstOrDefault(x => x.Key == item.Identificador);
                            item.Valor = configuracion.Value.Item1;
                            item.Descripcion = configuracion.Value.Item2;
                        }
                        else
                        {
                            item.Error = "No se encontró la configuración";
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        var mensaje = Util.ObtenerCadenaMensajeException(ex);
                        item.Error = mensaje;
                    }

                    // Orden is stamped whether the lookup succeeded, missed or threw.
                    item.Orden = _orden;
                }
            }
            catch (Exception ex)
            {
                var mensaje = Util.ObtenerCadenaMensajeException(ex);
                // This runs when the whole check fails, for example when the batch query throws.
                // It adds one item carrying that check's kind and number.
                modelo.ValidacionGeneralItemLista.Add(new ValidacionGeneralItem_M
                {
                    Tipo = "CONFIGURACION2",
                    Error = mensaje,
                    Orden = _orden
                });
            }
        }

        private void ValidacionAppSettings(ValidacionGeneral_M modelo)
        {
            _orden = _orden + 1;
            try
            {
                var configuracionLista = modelo.ValidacionGeneralItemLista.Where(x => x.Tipo == "APPSETTINGS");
                if (configuracionLista == null || !configuracionLista.Any())
                    return;

                foreach (var item in configuracionLista)
                {
                    try
                    {
                        item.Valor = GetConfigValue(item.Identificador);

                        // A blank or whitespace-only value counts as missing. Any other value sets
                        // Error to an empty string.
                        item.Error = string.IsNullOrWhiteSpace(item.Valor) ? "La llave no esta configurada" : "";
                    }
                    catch (Exception ex)
                    {
                        var mensaje = Util.ObtenerCadenaMensajeException(ex);
                        item.Error = mensaje;
                    }

                    item.Orden = _orden;
                }
            }
            catch (Exception ex)
            {
                var mensaje = Util.ObtenerCadenaMensajeException(ex);
                modelo.ValidacionGeneralItemLista.Add(new ValidacionGeneralItem_M
                {
                    Tipo = "APPSETTINGS",
                    Error = mensaje,
                    Orden = _orden
                });
            }
        }


        private async Task ValidacionAPI(ValidacionGeneral_M modelo)
        {
            _orden = _orden + 1;
            try
            {
                var configuracionLista = modelo.ValidacionGeneralItemLista.Where(x => x.Tipo == "API");
                if (configuracionLista == null || !configuracionLista.Any())
                    return;

                foreach (var item in modelo.ValidacionGeneralItemLista.Where(x => x.Tipo == "API"))
                {
                    try
                    {
                        // The request has an empty body. The item's identifier is passed together
                        // with the API base URL taken from the motor's settings.
                        ResponseOk_M response = await ClienteApiDorlenex.ConsumirApi<ResponseOk_M, string>(MetodosHttpEnum.Post, "", Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, item.Identificador, null, "");

                        // Only the exact message "Ok" counts as success. A null response, or a
                        // response whose message is null, fails with "Mensaje vacio", and any
                        // other message becomes the item's error text.
                        if (response?.Mensaje != "Ok")
                            throw new ApplicationException(response?.Mensaje ?? "Mensaje vacio");
                        
                        // On success Error is not touched, so it keeps whatever value it was
                        // loaded with.
                        item.Valor = "Ok";
                    }
                    catch (Exception ex)
                    {
                        var mensaje = Util.ObtenerCadenaMensajeException(ex);
                        item.Error = mensaje;
                    }
                    item.Orden = _orden;
                }
            }
            catch (Exception ex)
            {
                var mensaje = Util.ObtenerCadenaMensajeException(ex);
                modelo.ValidacionGeneralItemLista.Add(new ValidacionGeneralItem_M
                {
                    Tipo = "API",
                    Error = mensaje,
                    Orden = _orden
                });
            }
        }

        /// <summary>
        /// Walks a dotted path one section at a time, so "A.B" reads
        /// GetSection("A").GetSection("B").Value. A missing key returns an empty section rather
        /// than failing, so the result ends up null.
        /// </summary>
        private string GetConfigValue(string path)
        {
            var keys = path.Split('.');
            IConfigurationSection section = _configuration.GetSection(keys[0]);

            if (section == null)
                return null;

            // Recorremos las claves para obtener la sección
            for (int i = 1; i < keys.Length; i++)
            {
                section = section.GetSection(keys[i]);

                if (section == null)
                    return null; // Ruta no encontrada
            }

            // A path that ends at a section with children, rather than at a leaf, also gives null
            // here, and the caller then reports it as not configured.
            return section.Value; // Valor encontrado
        }
    }
}
