/*
 * Exposes JSON endpoints that search, create, edit and delete user notes, either one at a time or
 * as a list. Each action builds a NotasUsuarioPrc on the controller's shared Motor and calls one
 * of its methods with a fixed code: "2" for a single Notas model and "7" for a NotaListaMD list.
 * The code sent downstream comes from these literals, not from CodigoServicio. Callers only get
 * {resultado: 1} on success or {resultado: 0}; the data returned by the process layer is never
 * sent back.
 */
using System;
using System.Threading.Tasks;
using System.Web.Mvc;
using EVROLIN.NTS.MD;
using System.Collections.Generic;
using EVROLIN.HG.Proceso;

namespace EVROLIN.HG.Web.Areas.Servicios.Controllers
{
    public class NotasAPIController : EVROLIN.HG.Web.Controllers.HGServiciosController
    {
        #region Acciones

        /// <summary>
        /// Runs the base controller's pre-action work first, then calls NoImplementaNavegacion, so
        /// both happen before every action in this controller.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            NoImplementaNavegacion();
        }

        public async Task<JsonResult> Buscar(string CodigoServicio, Notas Modelo)
        {
            try
            {
                // Drops any fractional part of the note code before searching, e.g. 12.7 becomes
                // 12 and -3.5 becomes -3.
                Modelo.CODNOTA = Math.Truncate(Modelo.CODNOTA);
                List<Notas> Nota;

                // This is the only action that disposes its NotasUsuarioPrc, through the using
                // block.
                using (NotasUsuarioPrc NTU = new NotasUsuarioPrc(Motor))
                {
                    Nota = await NTU.Buscar("2", Modelo);
                }

                // Only reports whether a match exists: a null or empty list gives 0, and one or
                // more notes gives 1. The notes themselves are discarded.
                if (Nota != null && Nota.Count > 0)
                    return Json(new
                    {
                        resultado = 1
                    });

                return Json(new
                {
                    resultado = 0
                });

            }
            catch (Exception)
            {
                // Any exception also yields 0, so the client cannot tell a failed search from an
                // empty one.
                return Json(new
                {
                    resultado = 0
                });
            }
        }

        [HttpPost]
        public async Task<JsonResult> Crear(string CodigoServicio, Notas Modelo)
        {
            try
            {
                string Cod = CodigoServicio;
                Cod = "2";

                Notas resultado = new Notas();
                NotasUsuarioPrc NTU = new NotasUsuarioPrc(Motor);

                // The returned Notas is not used; reaching the next line without an exception is
                // what counts as success.
                resultado = await NTU.Crear(Cod, Modelo);

                return Json(new
                {
                    resultado = 1
                });

            }
            catch (Exception)
            {
                return Json(new
                {
                    resultado = 0
                });
            }
        }

        [HttpPost]
        public async Task<JsonResult> Modificar(string CodigoServicio, Notas Modelo)
        {
            try
            {
                Notas resultado = new Notas();
                NotasUsuarioPrc NTU = new NotasUsuarioPrc(Motor);

                resultado = await NTU.Editar("2", Modelo);

                return Json(new
                {
                    resultado = 1
                });

            }
            catch (Exception)
            {
                return Json(new
                {
                    resultado = 0
                });
            }
        }

        [HttpPost]
        public async Task<JsonResult> Eliminar(string CodigoServicio, Notas Modelo)
        {
            try
            {
                Notas resultado = new Notas();
                NotasUsuarioPrc NTU = new NotasUsuarioPrc(Motor);

                resultado = await NTU.Delete("2", Modelo);

                return Json(new
                {
                    resultado = 1
                });

            }
            catch (Exception)
            {
                return Json(new
                {
                    resultado = 0
                });
            }
        }

        [HttpPost]
        public async Task<JsonResult> EliminarCheckBox(string CodigoServicio, NotaListaMD Modelo)
        {
            try
            {
                NotaListaMD resultado = new NotaListaMD();
                NotasUsuarioPrc NTU = new NotasUsuarioPrc(Motor);

                // The list variant of Delete is called with code "7" rather than the "2" used for
                // single notes.
                resultado = await NTU.Delete("7", Modelo);

                return Json(new
                {
                    resultado = 1
                });

            }
            catch (Exception)
            {
                return Json(new
                {
                    resultado = 0
                });
            }
        }

        [HttpPost]
        public async Task<JsonResult> EditarCheckBox(string CodigoServicio, NotaListaMD Modelo)
        {
            try
            {
                NotaListaMD resultado = new NotaListaMD();
                NotasUsuarioPrc NTU = new NotasUsuarioPrc(Motor);

                // The list edit uses the same code "7" as the list delete.
                resultado = await NTU.Editar("7", Modelo);

                return Json(new
                {
                    resultado = 1
                });

            }
            catch (Exception)
            {
                return Json(new
                {
                    resultado = 0
                });
            }
        }

        #endregion
    }

}
