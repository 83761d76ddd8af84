/*
 * Lets users list, create, edit and delete rows of master tables from one MVC controller in the FM
 * area, which requires the "GalbedexAuthorization" policy. The first set of actions maps a fixed
 * set of table names to model types with switch statements and calls the generic methods of
 * TablaMaestraPrc with those types. The actions under "nuevo" take the table name as text and work
 * from a column structure loaded at runtime. Form posts are flattened into string fields before
 * being saved. Page actions pass failures to AgregarMensaje and still render a view, while the
 * AJAX endpoints return JSON with Resultado 1 or 0.
 */
using FendaNo.BD;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using FendaNo.Modelo.AH;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Mvc.Rendering;


namespace FendaNo.Web.Areas.FM.Controllers
{
    [Area("FM")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class TablaMaestraController : BaseController
    {

        /// <summary>
        /// Created in the constructor from the same Motor given to the base controller, so each
        /// controller instance has its own process object.
        /// </summary>
        private readonly TablaMaestraPrc _tablaMaestraPrc;

        public TablaMaestraController(Motor motor) : base(motor)
        {
            _tablaMaestraPrc = new TablaMaestraPrc(motor);
        }

        [HttpGet]
        public async Task<IActionResult> Filtro()
        {

            try
            {
                // Fills ViewData["TablasMaestrasLista"], which the Filtro view needs for its table
                // selector; if it fails, the view is still rendered.
                await CargarTablas();

            }
            catch (Exception ex)
            {

                AgregarMensaje(ex);
            }

            return View();

        }


        [HttpPost]
        public async Task<IActionResult> Filtro(string tabla)
        {
            try
            {
                await CargarTablas();

                // Runs after the selector list is loaded, so the list is kept even if loading the
                // chosen table's rows fails; a name not in informacionTabla's switch leaves the
                // result keys unset.
                await informacionTabla(tabla);
            }
            catch (Exception ex)
            {

                AgregarMensaje(ex);
            }

            return View();
        }

        [HttpGet]
        public IActionResult Crear(string tabla)
        {
            List<VistaDinamica> vistaDinamicas = new List<VistaDinamica>();
            // Set before the try block so the view knows the table name even when loading the
            // fields fails.
            ViewData["Clase"] = tabla;

            try
            {

                // Matching is on the exact, case-sensitive name; any other value leaves
                // vistaDinamicas empty and raises no error.
                switch (tabla)
                {

                    case "BANCO_TFM":
                        vistaDinamicas = _tablaMaestraPrc.TraerCampos<Banco_MFM>();
                        break;

                    case "ROL_TH":
                        vistaDinamicas = _tablaMaestraPrc.TraerCampos<Rol_MH>();
                        break;

                    case "TERCEROS_TFM":
                        vistaDinamicas = _tablaMaestraPrc.TraerCampos<Terceros_MFM>();
                        break;

                    case "FACTOR_TFM":
                        vistaDinamicas = _tablaMaestraPrc.TraerCampos<Factor_MFM>();
                        break;

                    case "ALERTA_TFM":
                        vistaDinamicas = _tablaMaestraPrc.TraerCampos<Alerta_MFM>();
                        break;

                    case "PAGOPRESTACION_TFM":
                        vistaDinamicas = _tablaMaestraPrc.TraerCampos<PagoPrestacion_MFM>();
                        break;

                    case "BUSCAR_TH":
                        vistaDinamicas = _tablaMaestraPrc.TraerCampos<Buscar_MH>();
                        break;

                }

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(vistaDinamicas);
        }

        [HttpPost]
        public async Task<IActionResult> Crear(IFormCollection datosVista)
        {

            // Stays empty if the form has no "tablanombre" field, and that empty name is passed on
            // to GuardarVistaDinamica.
            string tabla = "";
            var campos = new Dictionary<string, string>();

            var vistaDinamica = datosVista;

            // Runs before the try block, so this action's catch does not handle an exception from
            // it; it is needed because the action renders the Filtro view, which reads the table
            // list.
            await CargarTablas();

            // Every posted key except "tablanombre" becomes a field. For example,
            // tablanombre=BANCO_TFM, CODBANCO=7, NOMBRE=X gives tabla "BANCO_TFM" and the JSON
            // {"CODBANCO":"7","NOMBRE":"X"}. A key posted twice gives its values joined by commas,
            // because StringValues.ToString joins them that way.
            foreach (var item in vistaDinamica)
            {
                if (item.Key == "tablanombre")
                    tabla = item.Value;
                else
                    campos[item.Key] = item.Value.ToString();

            }

            // Every value is serialized as a JSON string, whatever the column type; converting it
            // is left to GuardarVistaDinamica.
            String registroClase = JsonSerializer.Serialize(campos);

            try
            {

                await _tablaMaestraPrc.GuardarVistaDinamica(registroClase, tabla);

                this.AgregarMensaje(EnumModoMensaje.Insertar);

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // Renders the Filtro view directly, with no redirect and no model, so the browser URL
            // stays on Crear.
            return View("Filtro");
        }

        [HttpPost]
        public async Task<IActionResult> EliminarRegistro(string columna, string valorColumna, string tabla)
        {
            try
            {

                await _tablaMaestraPrc.EliminarRegistroTablaDinamica(columna, valorColumna, tabla);

                // The caller reads Resultado, which is 1 on success and 0 with Error on failure;
                // the HTTP status is 200 in both cases.
                return Ok(new { Resultado = 1 });

            }
            catch (Exception ex)
            {
                return Ok(new { Resultado = 0, Error = ex.Message });

            }

        }

        [HttpGet]
        public async Task<IActionResult> Editar(string valorColumna, string tabla)
        {
            List<VistaDinamica> vistaDinamicas = new List<VistaDinamica>();
            ViewData["Clase"] = tabla;

            try
            {

                switch (tabla)
                {

                    case "ROL_TH":
                        // The lambda captures valorColumna. The column name and raw value are also
                        // passed as text, and the Prc method receives all three.
                        Expression<Func<Rol_MH, bool>> rolValor = x => x.ROL == valorColumna;

                        vistaDinamicas = await _tablaMaestraPrc.TraerRegistroVistaDinamica(rolValor, "ROL", valorColumna);
                        break;
                    case "TERCEROS_TFM":
                        // decimal.Parse is inside the expression tree, so it does not run when the
                        // expression is built; a non-numeric value fails only if the process class
                        // evaluates the expression.
                        Expression<Func<Terceros_MFM, bool>> tercerosValor = x => x.CODTERCERO == decimal.Parse(valorColumna);

                        vistaDinamicas = await _tablaMaestraPrc.TraerRegistroVistaDinamica(tercerosValor, "CODTERCERO", valorColumna);
                        break;
                    case "FACTOR_TFM":
                        Expression<Func<Factor_MFM, bool>> factorValor = x => x.CODFACTOR == valorColumna;

                        vistaDinamicas = await _tablaMaestraPrc.TraerRegistroVistaDinamica(factorValor, "CODFACTOR", valorColumna);

                        break;

                    case "ALERTA_TFM":
                        Expression<Func<Alerta_MFM, bool>> alertaValor = x => x.CODALERTA == valorColumna;

                        vistaDinamicas = await _tablaMaestraPrc.TraerRegistroVistaDinamica<Alerta_MFM>(alertaValor, "CODALERTA", valorColumna);

                        break;

                    case "PAGOPRESTACION_TFM":

                        // Uses Convert.ToDecimal instead of decimal.Parse; for a null string it
                        // yields 0, while decimal.Parse would throw.
                        Expression<Func<PagoPrestacion_MFM, bool>> pagoPrestacionValor = x => x.CODPRESTACIONECONOMICA == Convert.ToDecimal(valorColumna);

                        vistaDinamicas = await _tablaMaestraPrc.TraerRegistroVistaDinamica(pagoPrestacionValor, "CODPRESTACIONECONOMICA", valorColumna);

                        break;
                    case "BUSCAR_TH":
                        Expression<Func<Buscar_MH, bool>> buscarValor = x => x.CODBUSCAR == valorColumna;

                        vistaDinamicas = await _tablaMaestraPrc.TraerRegistroVistaDinamica(buscarValor, "CODBUSCAR", valorColumna);

                        break;

                    case "BANCO_TFM":

                        Expression<Func<Banco_MFM, bool>> bancoValor = x => x.CODBANCO == decimal.Parse(valorColumna);

                        vistaDinamicas = await _tablaMaestraPrc.TraerRegistroVistaDinamica(bancoValor, "CODBANCO", valorColumna);

                        break;
                }

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(vistaDinamicas);
        }


        [HttpPost]
        public async Task<IActionResult> Editar(IFormCollection datosVista)
        {

            // Holds the key of the row being edited, taken from the "idEditar" form field; it is
            // kept out of the serialized fields.
            string tabla = "";
            var id = "";
            var campos = new Dictionary<string, string>();

            var vistaDinamica = datosVista;
            await CargarTablas();

            foreach (var item in vistaDinamica)
            {
                // "tablanombre" and "idEditar" are control fields; all other keys go into the JSON
                // that EditarRegistroTablaDinamica applies to the row matched by the expression.
                if (item.Key == "tablanombre")
                    tabla = item.Value;
                else if (item.Key == "idEditar")
                    id = item.Value;
                else
                    campos[item.Key] = item.Value.ToString();
            }

            String registroClase = JsonSerializer.Serialize(campos);

            try
            {

                // Each case builds a filter on that table's key column from id and sends the same
                // serialized fields; the numeric keys are parsed inside the expression, as in the
                // GET action.
                switch (tabla)
                {

                    case "ROL_TH":

                        Expression<Func<Rol_MH, bool>> rolValor = x => x.ROL == id;

                        await _tablaMaestraPrc.EditarRegistroTablaDinamica(rolValor, registroClase);
                        break;
                    case "TERCEROS_TFM":

                        Expression<Func<Terceros_MFM, bool>> tercerosValor = x => x.CODTERCERO == decimal.Parse(id);

                        await _tablaMaestraPrc.EditarRegistroTablaDinamica(tercerosValor, registroClase);

                        break;
                    case "FACTOR_TFM":

                        Expression<Func<Factor_MFM, bool>> factorValor = x => x.CODFACTOR == id;

                        await _tablaMaestraPrc.EditarRegistroTablaDinamica(factorValor, registroClase);

                        break;

                    case "ALERTA_TFM":
                        Expression<Func<Alerta_MFM, bool>> alertaValor = x => x.CODALERTA == id;

                        await _tablaMaestraPrc.EditarRegistroTablaDinamica(alertaValor, registroClase);
                        break;

                    case "PAGOPRESTACION_TFM":

                        Expression<Func<PagoPrestacion_MFM, bool>> pagoPrestacionValor = x => x.CODPRESTACIONECONOMICA == Convert.ToDecimal(id);

                        await _tablaMaestraPrc.EditarRegistroTablaDinamica(pagoPrestacionValor, registroClase);
                        break;

                    case "BUSCAR_TH":

                        Expression<Func<Buscar_MH, bool>> buscarValor = x => x.CODBUSCAR == id;

                        await _tablaMaestraPrc.EditarRegistroTablaDinamica(buscarValor, registroClase);

                        break;

                    case "BANCO_TFM":

                        Expression<Func<Banco_MFM, bool>> bancoValor = x => x.CODBANCO == decimal.Parse(id);

                        await _tablaMaestraPrc.EditarRegistroTablaDinamica(bancoValor, registroClase);

                        break;

                }

                AgregarMensaje(EnumModoMensaje.Actualizar);

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View("Filtro");
        }

        private async Task CargarTablas()
        {
            // CargarListaFM comes from BaseController. The select list uses TABLA as both the
            // value and the text, so the value posted back is the table name that the switches
            // match on.
            IEnumerable<TablaMaestra_MFM> tablaMaestra = await CargarListaFM<TablaMaestra_MFM>();

            ViewData["TablasMaestrasLista"] = new SelectList(tablaMaestra, nameof(TablaMaestra_MFM.TABLA), nameof(TablaMaestra_MFM.TABLA));
        }

        /// <summary>
        /// Sets three keys for the Filtro view: the rows of the table, its name under "Clase", and
        /// its field descriptions from TraerCampos; the model type comes from the switch.
        /// </summary>
        private async Task informacionTabla(string tablaBuscar)
        {

            switch (tablaBuscar)
            {
                case "BANCO_TFM":
                    ViewData["ResultadoTabla"] = await CargarListaFM<Banco_MFM>();
                    ViewData["Clase"] = tablaBuscar;
                    ViewData["CamposTabla"] = _tablaMaestraPrc.TraerCampos<Banco_MFM>();
                    break;

                case "ROL_TH":
                    ViewData["ResultadoTabla"] = await CargarListaFM<Rol_MH>();
                    ViewData["Clase"] = tablaBuscar;
                    ViewData["CamposTabla"] = _tablaMaestraPrc.TraerCampos<Rol_MH>();
                    break;

                case "TERCEROS_TFM":
                    ViewData["ResultadoTabla"] = await CargarListaFM<Terceros_MFM>();
                    ViewData["Clase"] = tablaBuscar;
                    ViewData["CamposTabla"] = _tablaMaestraPrc.TraerCampos<Terceros_MFM>();
                    break;

                case "FACTOR_TFM":
                    ViewData["ResultadoTabla"] = await CargarListaFM<Factor_MFM>();
                    ViewData["Clase"] = tablaBuscar;
                    ViewData["CamposTabla"] = _tablaMaestraPrc.TraerCampos<Factor_MFM>();
                    break;

                case "ALERTA_TFM":
                    ViewData["ResultadoTabla"] = await CargarListaFM<Alerta_MFM>();
                    ViewData["Clase"] = tablaBuscar;
                    ViewData["CamposTabla"] = _tablaMaestraPrc.TraerCampos<Alerta_MFM>();
                    break;

                case "PAGOPRESTACION_TFM":
                    ViewData["ResultadoTabla"] = await CargarListaFM<PagoPrestacion_MFM>();
                    ViewData["Clase"] = tablaBuscar;
                    ViewData["CamposTabla"] = _tablaMaestraPrc.TraerCampos<PagoPrestacion_MFM>();
                    break;

                case "BUSCAR_TH":
                    ViewData["ResultadoTabla"] = await CargarListaFM<Buscar_MH>();
                    ViewData["Clase"] = tablaBuscar;
                    ViewData["CamposTabla"] = _tablaMaestraPrc.TraerCampos<Buscar_MH>();
                    break;


            }
        }

        #region nuevo
      
        /// <summary>
        /// Starts the name-based flow with an empty view model; no table list is loaded here.
        /// </summary>
        public IActionResult Filtro2() 
        {
            return View(new TablaMaestraFiltro2ViewModel());
        }

        [HttpPost]
        public async Task<IActionResult> Filtro2(TablaMaestraFiltro2ViewModel modelo)
        {
            

            try
            {
                // Tells which submit button was pressed: only the pressed button posts a non-empty
                // Crear or Buscar value.
                if (!string.IsNullOrWhiteSpace(modelo.Crear))
                {
                      
                    // Moves to Editar2 with the model's properties as route values, and Modo "I"
                    // means insert.
                    return RedirectToAction(nameof(Editar2), new TablaMaestraEditar2ViewModel { NombreTabla = modelo.NombreTabla, Modo = "I" });
                }
                else if (!string.IsNullOrWhiteSpace(modelo.Buscar))
                {
                      // The column structure goes into ViewData and the rows go into the model, so
                      // the view can draw headers and rows separately.
                      ViewData["EstructuraTabla"] = await _tablaMaestraPrc.CargarEstructuraTabla(modelo.NombreTabla);
                      modelo.ResultadoLista = await _tablaMaestraPrc.CargarFiltro(modelo.NombreTabla, modelo.Filtro);
                }
                else
                {
                    // Reached when neither button value was posted; the catch records the message
                    // and the same model is shown again.
                    throw new ApplicationException("Acción desconocida");
                }

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

              return View(modelo);
        }

        public async Task<IActionResult> Editar2(TablaMaestraEditar2ViewModel modelo)
        {
            
            try
            {
                // In mode "I" only the column structure is loaded, for an empty form; in mode "U"
                // the columns come back filled from the row identified by ValoresLlave.
                if(modelo.Modo == "I")
                {
                    modelo.TablaColumnaLista = await _tablaMaestraPrc.CargarEstructuraTabla(modelo.NombreTabla);
                }
                else if (modelo.Modo == "U")
                {
                    modelo.TablaColumnaLista = await _tablaMaestraPrc.CargarParaEditar(modelo.NombreTabla, modelo.ValoresLlave);
                }
                else
                {
                    throw new ApplicationException("El modo "+ modelo.Modo + " no esta soportado");
                }
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);

        }


        [HttpPost]
        public async Task<IActionResult> Editar2(IFormCollection formCollection)
        {

            // Created outside the try blocks so the outer catch can return it with whatever had
            // been mapped when the failure happened.
            TablaMaestraEditar2ViewModel modelo = new TablaMaestraEditar2ViewModel();
            try
            {


                // Mapping errors are re-thrown with the prefix "Error mapeando los datos: " so
                // they can be told apart from save errors in the message.
                try
                {

                    modelo.NombreTabla = (string)formCollection[nameof(TablaMaestraEditar2ViewModel.NombreTabla)];
                    modelo.Modo = (string)formCollection[nameof(TablaMaestraEditar2ViewModel.Modo)];
                    // The columns come from the table's structure, not from the form, so posted
                    // keys that are not columns are ignored.
                    modelo.TablaColumnaLista = await _tablaMaestraPrc.CargarEstructuraTabla(modelo.NombreTabla);
                        
                    foreach (var item in modelo.TablaColumnaLista)
                    {
                        // A column missing from the form gives StringValues.Empty, which casts to
                        // a null string; a column posted twice gives its values joined by commas.
                        item.VALOR = (string)formCollection[item.COLUMN_NAME];
                    }
                }
                catch (Exception ex)
                {

                    throw new ApplicationException("Error mapeando los datos: " + ex.Message);
                }
               
                // Saves first; the message type is chosen from Modo only after EditarTabla
                // returns.
                await _tablaMaestraPrc.EditarTabla(modelo);


                if (modelo.Modo == "I")
                {
                    this.AgregarMensaje(EnumModoMensaje.Insertar);
                }
                else if (modelo.Modo == "U")
                {
                    this.AgregarMensaje(EnumModoMensaje.Actualizar);
                }
                else
                {
                    throw new ApplicationException("El modo " + modelo.Modo + " no esta soportado");
                }

                // Renders the Filtro2 view with no model after a successful save, so the browser
                // URL stays on Editar2.
                return View(nameof(Filtro2));

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);

                // On failure the form is shown again with the mapped values, so the user keeps
                // what was typed.
                return View(modelo);
            }
        }

        /// <summary>
        /// A public JSON endpoint that overloads the private no-argument CargarTablas; a null
        /// result becomes an empty list, so Datos is always an array when Resultado is 1.
        /// </summary>
        public async Task<IActionResult> CargarTablas(string textoABuscar)
        {

            try
            {
                List<Tabla_M> lista = await _tablaMaestraPrc.BuscarTabla(textoABuscar);

                if (lista == null)
                {
                    lista = [];
                }

                return Ok(new { Resultado = 1, Datos = lista });

            }
            catch (Exception ex)
            {
                return Ok(new { Resultado = 0, Error = ex.Message });

            }

        }
        /// <summary>
        /// Returns the same column structure that Editar2 uses for mapping, with null replaced by
        /// an empty list so callers get an array.
        /// </summary>
        public async Task<IActionResult> CargarColumnas(string nombreTabla)
        {

            try
            {
                List<TablaColumna_M> lista = await _tablaMaestraPrc.CargarEstructuraTabla(nombreTabla);

                if (lista == null)
                {
                    lista = [];
                }

                return Ok(new { Resultado = 1, Datos = lista });

            }
            catch (Exception ex)
            {
                return Ok(new { Resultado = 0, Error = ex.Message });

            }

        }

        /// <summary>
        /// The key values are passed to EliminarRegistro as one unparsed string; the JSON reply
        /// matches the other AJAX endpoints.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> EliminarRegistroTabla(string nombreTabla, string valoresLlave)
        {
            try
            {

                await _tablaMaestraPrc.EliminarRegistro(nombreTabla, valoresLlave);

                return Ok(new { Resultado = 1 });

            }
            catch (Exception ex)
            {
                return Ok(new { Resultado = 0, Error = ex.Message });

            }

        }

        #endregion
    }
}
