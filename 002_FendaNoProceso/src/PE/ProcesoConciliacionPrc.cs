/*
 * Turns uploaded case reports into work and moves conciliations through their steps.
 * CrearConciliacionesYFallosPorReporte stores the upload under a timestamped name and inserts a
 * ProcesoSancionMora record carrying that name and the user. EnlazarModelosConArchivoLegis reads a
 * workbook and maps each data row to a Fallo_MPE or Conciliacion_MPE through mapping tables loaded
 * from ConciliacionBD. TransaccionSiguientePaso reads the current process row, takes the next step
 * and state from the fixed table in SeleccionarProcesoAccion, skips the write when the latest
 * history row already matches, and otherwise makes one ConciliacionBD call. The
 * AsignarUsuariosValidacionDocumentos overloads share one even-distribution routine.
 */
using ClosedXML.Excel;
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.BD.PE;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.AH;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using System.Reflection;

namespace FendaNo.Proceso.PE
{
    public class ProcesoConciliacionPrc : BasePrc
    {
        private readonly ConciliacionBD _conciliacionBD;
        private readonly ConciliacionPrc _conciliacionPrc;
        private readonly FalloPrc _falloPrc;
        /// <summary>
        /// Used only to insert the process record built from an uploaded report.
        /// </summary>
        private readonly ProcesoPrc _procesoPrc;

        public ProcesoConciliacionPrc(Motor motor) : base(motor)
        {
            _conciliacionBD = new ConciliacionBD(motor);
            _conciliacionPrc = new ConciliacionPrc(motor);
            _falloPrc = new FalloPrc(motor);
            _procesoPrc = new ProcesoPrc(motor);
        }

        /// <summary>
        /// Stores the file and inserts a process record naming it; no rows are read here.
        /// </summary>
        public async Task CrearConciliacionesYFallosPorReporte(IFormFile reporteArchivo)
        {
            UsuarioBD usuarioBD = new(Motor);
            bool esCoordinadorUDJ = await usuarioBD.TieneAlgunRol(Motor.Usuario, ["CoorConciliacionUDJ", "CoordinadorPEFalloUDJ"]);

            // Backslashes become slashes so GetFileName drops folders written with either
            // separator; the name is then cut at every dot. Example: "lote.v2.xlsx" gives base
            // "lote" and extension "xlsx", dropping "v2"; a name without a dot gives one part,
            // used as both base and extension.
            string[] nombreArchivoBase = Path.GetFileName(reporteArchivo.FileName.Replace('\\', '/')).Split('.');
            string ext = nombreArchivoBase[nombreArchivoBase.Length - 1];
            // Local time to the second keeps repeated uploads of one name apart, e.g.
            // "lote_<yyyyMMddHHmmss>.xlsx".
            string nombreArchivo = $"{nombreArchivoBase[0]}_{DateTime.Now:yyyyMMddHHmmss}.{ext}";

            SancionMoraNasPrc sancionMoraNasPrc = new(Motor);
            // Saved in the PlanillaSanciones folder under the same nombreArchivo that parameter 0
            // below carries.
            sancionMoraNasPrc.CargarDocumento(nombreArchivo, EnumPEConciliacionCarpeta.PlanillaSanciones, ConvertirIFormFileAStrem(reporteArchivo));

            // Positional parameters, both typed "C": 0 is the stored file name, 1 the current
            // user.
            List<ProcesoFMParametro> parametros = [];
            parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = nombreArchivo });
            parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "C", Valor = Motor.Usuario });

            ProcesoFM procesoFM = new() { Parametros = parametros, Clase = "ProcesoSancionMoraArchivoLegisPrc" };
            // The whole ProcesoFM, including the Clase to run, is serialized with Json.NET into
            // PARAMXML.
            Proceso_MH proceso = new() { PROCESO = "ProcesoSancionMora", PARAMXML = JsonConvert.SerializeObject(procesoFM) };
            await _procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// Rewinds to 0 because CopyTo leaves the position at the end and a reader would see no
        /// data; the stream is returned open.
        /// </summary>
        private Stream ConvertirIFormFileAStrem(IFormFile archivo)
        {
            MemoryStream memoryStream = new();
            archivo.CopyTo(memoryStream);
            memoryStream.Position = 0;
            return memoryStream;
        }

        /// <summary>
        /// Spreads cases over the users of the GestionarConciliacionDocumentos profile, setting
        /// USUARIO in list order. Quotas are cantidadCasos / users, with the remainder added one
        /// each to the first sorted positions; a user whose Cantidad already reaches its position's
        /// quota is passed over, only one place forward, and the order is rebuilt by Cantidad after
        /// each full round. No users throws DivideByZeroException; no cases assigns nothing.
        /// </summary>
        private void AsignarUsuariosValidacionDocumentos(List<Conciliacion_MPE> listaModelo)
        {
            // obtengo usuario y la cantidad de casos que tiene cada uno para ese perfil
            List<UsuarioAsignar_M> usuarios = _conciliacionPrc.ObtenerUsuariosValidacionDocumentos("GestionarConciliacionDocumentos");

            int cantidadUsuarios = usuarios.Count;
            int cantidadCasos = listaModelo.Count;

            // Least loaded first; OrderBy is stable, so ties keep the lookup's order.
            List<UsuarioAsignar_M> usuariosOrdenados = usuarios.OrderBy(x => x.Cantidad).ToList();

            // Example: 3 cases and 2 users at Cantidad 0 give baseCasos 1, residuo 1 and quotas
            // [2, 1].
            int baseCasos = cantidadCasos / cantidadUsuarios;
            int residuo = cantidadCasos % cantidadUsuarios;
            int[] asignacionPorUsuario = Enumerable.Repeat(baseCasos, cantidadUsuarios).ToArray();

            for (int i = 0; i < residuo; i++)
            {
                asignacionPorUsuario[i]++;
            }

            // asignar usuarios
            int indiceActualUsuario = 0;
            for (int i = 0; i < cantidadCasos; i++)
            {
                UsuarioAsignar_M usuarioActual = usuariosOrdenados[indiceActualUsuario];

                // Cantidad includes cases held before this batch; after one step forward the next
                // user is used even if it is also over quota.
                if (usuarioActual.Cantidad >= asignacionPorUsuario[indiceActualUsuario])
                {
                    // si el usuario ya alcanzó su cupo pasar al siguiente
                    indiceActualUsuario = (indiceActualUsuario + 1) % cantidadUsuarios;
                    usuarioActual = usuariosOrdenados[indiceActualUsuario];
                }

                // In the example: case 0 goes to user 1 (0 < 2), case 1 to user 2 (0 < 1), the
                // index wraps and the list is re-sorted, and case 2 goes to user 1 (1 < 2).
                listaModelo[i].USUARIO = usuarioActual.Usuario;

                // incrementar contador y reordenar la lista
                usuarioActual.Cantidad++;
                indiceActualUsuario = (indiceActualUsuario + 1) % cantidadUsuarios;

                // Quotas stay tied to positions, so after re-sorting the larger ones apply to
                // whoever now has the lowest Cantidad.
                if (indiceActualUsuario == 0)
                {
                    // reordenar después de completar el ciclo
                    usuariosOrdenados = usuarios.OrderBy(x => x.Cantidad).ToList();
                }
            }
        }

        /// <summary>
        /// Same routine for Fallo_MPE items, with GestionarFalloDocumentos users from FalloPrc.
        /// </summary>
        private void AsignarUsuariosValidacionDocumentos(List<Fallo_MPE> listaModelo)
        {
            // obtengo usuario y la cantidad de casos que tiene cada uno para ese perfil
            List<UsuarioAsignarFallo_M> usuarios = _falloPrc.ObtenerUsuariosValidacionDocumentos("GestionarFalloDocumentos");

            int cantidadUsuarios = usuarios.Count;
            int cantidadCasos = listaModelo.Count;

            List<UsuarioAsignarFallo_M> usuariosOrdenados = usuarios.OrderBy(x => x.Cantidad).ToList();

            int baseCasos = cantidadCasos / cantidadUsuarios;
            int residuo = cantidadCasos % cantidadUsuarios;
            int[] asignacionPorUsuario = Enumerable.Repeat(baseCasos, cantidadUsuarios).ToArray();

            for (int i = 0; i < residuo; i++)
            {
                asignacionPorUsuario[i]++;
            }

            // asignar usuarios
            int indiceActualUsuario = 0;
            for (int i = 0; i < cantidadCasos; i++)
            {
                UsuarioAsignarFallo_M usuarioActual = usuariosOrdenados[indiceActualUsuario];

                if (usuarioActual.Cantidad >= asignacionPorUsuario[indiceActualUsuario])
                {
                    // si el usuario ya alcanzó su cupo pasar al siguiente
                    indiceActualUsuario = (indiceActualUsuario + 1) % cantidadUsuarios;
                    usuarioActual = usuariosOrdenados[indiceActualUsuario];
                }

                listaModelo[i].USUARIO = usuarioActual.Usuario;

                // incrementar contador y reordenar la lista
                usuarioActual.Cantidad++;
                indiceActualUsuario = (indiceActualUsuario + 1) % cantidadUsuarios;

                if (indiceActualUsuario == 0)
                {
                    // reordenar después de completar el ciclo
                    usuariosOrdenados = usuarios.OrderBy(x => x.Cantidad).ToList();
                }
            }
        }

        /// <summary>
        /// Hands the given process row, estadoPaso as a decimal and the new next-step row to one
        /// ConciliacionBD call; transitions outside SeleccionarProcesoAccion's table throw before
        /// anything is written.
        /// </summary>
        public void TransaccionSiguientePaso(Conciliacion_MPE conciliacion, decimal codProcesoConciliacion,
            EnumEstadoPasoConciliacion estadoPaso, bool actualizarEstadoConciliacion = true,
            bool actualizarRadicadoYAsignacion = false, string usuarioAsignacion = null, string observacion = null)
        {
            ProcesoConciliacion_MPE procesoConciliacionSiguiente = null;
            decimal codEstadoPaso = (decimal)estadoPaso;

            // se busca el proceso actual y a partir del proceso actual se obtiene el siguiente
            ProcesoConciliacion_MPE procesoConciliacionActual = Seleccionar(codProcesoConciliacion);
            ProcesoAccionConciliacion_M procesoAccion = SeleccionarProcesoAccion(conciliacion.CODCONCILIACION, procesoConciliacionActual.CODPROCESOPASO, estadoPaso);

            if (procesoAccion is not null)
            {
                // Set on the caller's object before the duplicate check, so it stays changed even
                // when nothing is written.
                conciliacion.CODESTADOCONCILIACION = procesoAccion.CODESTADOCONCILIACION;
                // The new row opens with CODESTADOPASO 1 and the state just assigned.
                procesoConciliacionSiguiente = new ProcesoConciliacion_MPE()
                {
                    CODCONCILIACION = conciliacion.CODCONCILIACION,
                    CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
                    CODESTADOPASO = 1,
                    CODESTADOPASOCONCILIACION = conciliacion.CODESTADOCONCILIACION
                };

                // la ultima entrada que compara con el modelo que se desea insertar es la maxima
                List<ProcesoConciliacion_MPE> procesosConciliacion = SeleccionarProcesosConciliacion(conciliacion.CODCONCILIACION);
                // Highest CODPROCESO; an empty history leaves it null and the comparison throws
                // NullReferenceException.
                ProcesoConciliacion_MPE ultimoProceso = procesosConciliacion.OrderBy(x => x.CODPROCESO).LastOrDefault();

                // se valida que no se vaya insertar un paso con el mismo estado
                if (ultimoProceso.CODPROCESOPASO == procesoConciliacionSiguiente.CODPROCESOPASO &&
                    ultimoProceso.CODESTADOPASOCONCILIACION == procesoConciliacionSiguiente.CODESTADOPASOCONCILIACION)
                {
                    // Skips the only write, so the current row, radicado, assignment and
                    // observation are left untouched too.
                    return;
                }
            }

            // Flags go as actualizarRadicadoYAsignacion then actualizarEstadoConciliacion, the
            // reverse of this method's parameter order.
            _conciliacionBD.TransaccionSiguientePaso(conciliacion, codProcesoConciliacion, codEstadoPaso,
                procesoConciliacionSiguiente, actualizarRadicadoYAsignacion, actualizarEstadoConciliacion, usuarioAsignacion, observacion);
        }

        private List<ProcesoConciliacion_MPE> SeleccionarProcesosConciliacion(decimal codConciliacion)
        {
            return _conciliacionBD.SeleccionarProcesosConciliacion(codConciliacion);
        }

        /// <summary>
        /// Step 1 with Abierto goes to step 2, state 10; step 2 with Abierto goes to step 4, state
        /// 4, and with Devuelto back to step 1, state 5; step 4 with any estadoPaso goes to step 5,
        /// state 8. Every other case throws ApplicationException, so null is never returned;
        /// codConciliacion only feeds the message.
        /// </summary>
        private ProcesoAccionConciliacion_M SeleccionarProcesoAccion(decimal codConciliacion, decimal codProcesoPaso,
            EnumEstadoPasoConciliacion estadoPaso)
        {
            // el estado de la prestacion y el estado del paso puede suponer pasar a un determinado paso
            // por lo tanto se requiere dicha informacion para definir el resultado final del procesoConciliacion
            if (codProcesoPaso == 1 && estadoPaso == EnumEstadoPasoConciliacion.Abierto)
            {
                return new ProcesoAccionConciliacion_M { CODPROCESOPASOSIGUIENTE = 2, CODESTADOCONCILIACION = 10 };
            }
            else if (codProcesoPaso == 2)
            {
                if (estadoPaso == EnumEstadoPasoConciliacion.Abierto)
                {
                    return new ProcesoAccionConciliacion_M { CODPROCESOPASOSIGUIENTE = 4, CODESTADOCONCILIACION = 4 };
                }
                else if (estadoPaso == EnumEstadoPasoConciliacion.Devuelto)
                {
                    return new ProcesoAccionConciliacion_M { CODPROCESOPASOSIGUIENTE = 1, CODESTADOCONCILIACION = 5 };
                }
            }
            else if (codProcesoPaso == 4)
            {
                return new ProcesoAccionConciliacion_M { CODPROCESOPASOSIGUIENTE = 5, CODESTADOCONCILIACION = 8 };
            }

            throw new ApplicationException
                   ($"El escenario de la conciliacion {codConciliacion} para el paso {(EnumEstadoPasoConciliacion)codProcesoPaso} ({codProcesoPaso}) y el estado de paso {estadoPaso} ({(decimal)estadoPaso}) no esta contemplado en el flujo de la conciliacion");
        }

        /// <summary>
        /// Looks up one process row by its own code, not by conciliation.
        /// </summary>
        public ProcesoConciliacion_MPE Seleccionar(decimal codProceso)
        {
            return _conciliacionBD.SeleccionarProceso(codProceso);
        }

        /// <summary>
        /// Which row counts as current is decided inside ConciliacionBD.
        /// </summary>
        public ProcesoConciliacion_MPE SeleccionarProcesoActual(decimal codConciliacion)
        {
            return _conciliacionBD.SeleccionarProcesoActualPorConciliacion(codConciliacion);
        }

        public List<ProcesoPasoConciliacion_MPE> SeleccionarProcesoPasos()
        {
            return _conciliacionBD.SeleccionarProcesoPasos();
        }

        /// <summary>
        /// Returns [List&lt;Conciliacion_MPE&gt;, List&lt;Fallo_MPE&gt;] in that order, so callers
        /// cast by position; models are built but not saved.
        /// </summary>
        public async Task<List<object>> EnlazarModelosConArchivoLegis(IFormFile reporteArchivo)
        {
            List<Conciliacion_MPE> listaConciliacion = new();
            List<Fallo_MPE> listaFallos = new();

            using (var stream = new MemoryStream())
            {
                await reporteArchivo.CopyToAsync(stream);
                // XLWorkbook reads from the current position, which CopyToAsync left at the end.
                stream.Seek(0, SeekOrigin.Begin);

                using (var workbook = new XLWorkbook(stream))
                {
                    // Second worksheet (ClosedXML counts from 1); its first used cell marks the
                    // header row.
                    var sheet = workbook.Worksheet(2);
                    var celda = sheet.FirstCellUsed();
                    var filaEncabezado = celda.WorksheetRow();
                    // Columns run from 1 to the last used header cell, even if the header starts
                    // further right.
                    int ultimaColumnaUsada = filaEncabezado.LastCellUsed()?.Address.ColumnNumber ?? 0;
                    int columnas = ultimaColumnaUsada;

                    var fila = celda.WorksheetRow().RowBelow();

                    // Cargar esto una sola vez
                    var camposTabla = await CargarListaCampos();
                    var tiposXModelo = await CargarTiposXModeloFC();

                    // A blank column 1 ends the import, even if later rows have data.
                    while (!fila.Cell(1).IsEmpty())
                    {
                        dynamic? modelo = null;
                        var modeloConciliacion = new Conciliacion_MPE();
                        var modeloFallos = new Fallo_MPE();

                        // Column 16 holds the case type, matched case-insensitively against
                        // TIPOCASO; unknown types skip the row silently.
                        int indiceTipo = 16;
                        var propiedadTipo = fila.Cell(indiceTipo).Value;

                        var modeloTipo = tiposXModelo
                            .Where(m => m.TIPOCASO.ToUpper() == propiedadTipo.ToString().ToUpper())
                            .FirstOrDefault();

                        if (modeloTipo == null)
                        {
                            fila = fila.RowBelow();
                            continue;
                        }

                        // Any MODELO other than 1 or 2 leaves modelo null, so the first mapped
                        // column fails at modelo.GetType().
                        if (modeloTipo.MODELO == 1)
                            modelo = new Fallo_MPE();
                        else if (modeloTipo.MODELO == 2)
                            modelo = new Conciliacion_MPE();

                        for (int i = 1; i <= columnas; i++)
                        {
                            string nombrePropiedad = filaEncabezado.Cell(i).Value.ToString();
                            // Headers must equal CAMPOARCHIVO exactly, case included; unmatched
                            // columns are ignored. One mapping serves both types, so a
                            // PROPIEDADMODELO missing on the row's type gives a null PropertyInfo
                            // and a NullReferenceException below.
                            var propiedad = camposTabla.FirstOrDefault(p => p.CAMPOARCHIVO == nombrePropiedad);

                            if (propiedad != null)
                            {
                                PropertyInfo? propiedadModelo = modelo.GetType().GetProperty(propiedad.PROPIEDADMODELO);
                                var valor = fila.Cell(i).Value;

                                if (propiedadModelo.PropertyType == typeof(DateTime) ||
                                    propiedadModelo.PropertyType == typeof(DateTime?))
                                {
                                    if (!string.IsNullOrEmpty(valor.ToString()))
                                    {
                                        // Text before the first space is split on '/' and read as
                                        // day, month, year, so "dd/MM/yyyy hh:mm" works; other
                                        // patterns throw from int.Parse or the index, and empty
                                        // text leaves the property unset.
                                        var fechaCadena = valor.ToString().Split(" ")[0].Split('/');
                                        DateTime fecha = new DateTime(
                                            int.Parse(fechaCadena[2]),
                                            int.Parse(fechaCadena[1]),
                                            int.Parse(fechaCadena[0]));

                                        propiedadModelo.SetValue(modelo, fecha);
                                    }
                                }
                                else if (propiedadModelo.PropertyType == typeof(decimal) ||
                                         propiedadModelo.PropertyType == typeof(decimal?))
                                {
                                    // Parses with the current culture; unparsable text leaves the
                                    // property unchanged.
                                    if (decimal.TryParse(valor.ToString(), out var valorComoDecimal))
                                    {
                                        propiedadModelo.SetValue(modelo, valorComoDecimal);
                                    }
                                }
                                else
                                {
                                    // Nullable types are unwrapped for Convert.ChangeType; strings
                                    // take the text even when empty, while other types skip empty
                                    // text and throw on text that cannot convert.
                                    Type tipoDestino = Nullable.GetUnderlyingType(propiedadModelo.PropertyType) ?? propiedadModelo.PropertyType;
                                    if (tipoDestino == typeof(string))
                                    {
                                        propiedadModelo.SetValue(modelo, valor.ToString());
                                    }
                                    else if (!string.IsNullOrEmpty(valor.ToString()))
                                    {
                                        propiedadModelo.SetValue(modelo, Convert.ChangeType(valor.ToString(), tipoDestino));
                                    }
                                }
                            }
                        }

                        // Agregar a la lista correspondiente
                        if (modeloTipo.MODELO == 1)
                            listaFallos.Add(modelo as Fallo_MPE);
                        else if (modeloTipo.MODELO == 2)
                            listaConciliacion.Add(modelo as Conciliacion_MPE);

                        fila = fila.RowBelow();
                        modelo = null;
                    }
                }
            }

            return new List<object> { listaConciliacion, listaFallos };
        }

        /// <summary>
        /// Header-to-property mapping shared by both model types.
        /// </summary>
        public async Task<List<CampoArchivoLegis_MPE>> CargarListaCampos()
        {
            return await _conciliacionBD.CargarListaCampos();
        }

        /// <summary>
        /// Case types with the MODELO code that decides which model a row becomes.
        /// </summary>
        public async Task<List<TipoCasoXModelo_MPE>> CargarTiposXModeloFC()
        {
            return await _conciliacionBD.CargarTiposXModeloFC();
        }
    }
}
