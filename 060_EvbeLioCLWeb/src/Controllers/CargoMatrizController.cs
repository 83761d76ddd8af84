/*
 * Serves the screens for a cargo matrix. The GET Crear action puts a fixed selection list into
 * ViewBag and returns the Crear view with an empty CargoMatrizE. Cargar returns the tree built by
 * CargoMatrizPrc.CargarArbol as JSON. If loading the list fails, the error goes through the base
 * controller's MostrarMensajes and the view still renders. The Create, Edit and Delete actions
 * only return a view or redirect to Index.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web.Controllers;

using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;

using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;

namespace EvbeLio.CL.Web.Controllers
{
    public class CargoMatrizController : HGBaseController
    {
        public ActionResult Crear()
        {
            CargoMatrizE Modelo = new CargoMatrizE();

            try
            {
                // The process object is opened and disposed around the list loading, so Motor is
                // used through the usual using scope.
                using (CargoMatrizPrc Proceso = new CargoMatrizPrc(Motor))
                {
                    CargarListas();
                }
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            // This is reached on both success and failure, so the form always opens with a new,
            // empty model.
            return View("Crear", Modelo);
        }

        // POST: /CargoMatriz/Create
        [HttpPost]
        public ActionResult Create(FormCollection collection)
        {
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        // GET: /CargoMatriz/Edit/5

        public ActionResult Edit(int id)
        {
            return View();
        }

        // POST: /CargoMatriz/Edit/5

        [HttpPost]
        public ActionResult Edit(int id, FormCollection collection)
        {
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        // GET: /CargoMatriz/Delete/5

        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: /CargoMatriz/Delete/5

        [HttpPost]
        public ActionResult Delete(int id, FormCollection collection)
        {
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        public JsonResult Cargar(string hola)
        {
            using (CargoMatrizPrc _Proceso = new CargoMatrizPrc(Motor))
            {
                // AllowGet is needed because MVC refuses to return a JsonResult to a GET request
                // unless it is told to allow it.
                JsonResult Lista = Json(_Proceso.CargarArbol(), JsonRequestBehavior.AllowGet);
                // Raising MaxJsonLength to int.MaxValue keeps a large tree from failing the
                // serializer's default length limit.
                Lista.MaxJsonLength = int.MaxValue;
                return Lista;
            }
        }

        private void CargarListas()
        {
            List<SelectListItem> Seleccion = new List<SelectListItem>();
            // The "0" entry is the prompt row. The values "1" to "3" are the codes the view posts
            // back for the three cargo levels.
            Seleccion.Add(new SelectListItem { Value = "0", Text = "Seleccione opción" });
            Seleccion.Add(new SelectListItem { Value = "1", Text = "Cargo Tipo" });
            Seleccion.Add(new SelectListItem { Value = "2", Text = "Cargo" });
            Seleccion.Add(new SelectListItem { Value = "3", Text = "Cargo Empresa" });
            ViewBag.Seleccion = Seleccion;
        }
    }
}
