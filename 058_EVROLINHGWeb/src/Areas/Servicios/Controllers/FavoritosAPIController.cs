/*
 * Handles the current user's favorite menus over HTTP. Each action opens a FavoritoPrc on the
 * controller's Motor, replaces the incoming model's USUARIO with Motor.Certificado.Usuario, awaits
 * one call and disposes the processor. Seleccionar, Crear and Eliminar answer with JSON whose
 * Resultado flag reports the outcome, and any exception becomes the failure flag. Editar instead
 * returns the edited model itself and lets exceptions reach its caller.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using EVROLIN.HG.Proceso;
using EVROLIN.FV.MD;
using EVROLIN.HG.Web.Controllers;
using EVROLIN.HG.Comun;
using System.Threading.Tasks;
using System.Linq;

namespace EVROLIN.HG.Web.Areas.Servicios.Controllers
{
    public class FavoritosAPIController : HGServiciosController
    {
        [HttpPost]
        public async Task<JsonResult> Seleccionar(MenuFavoritoMD Modelo)
        {
            try
            {
                List<MenuFavoritoMD> Favorito;
                using (FavoritoPrc Menu = new FavoritoPrc(Motor))
                {
                    // Overwriting USUARIO means any user sent by the client is ignored, so the
                    // search runs for the certificate's user.
                    Modelo.USUARIO = Motor.Certificado.Usuario;
                    Favorito = await Menu.Buscar(Modelo);
                }
               
                // With three favorites found, MenuFavorito is the first one's MENUFAVORITO and
                // Datos carries all three. A null or empty list gives Resultado 0, the same answer
                // as an exception.
                if (Favorito != null && Favorito.Count() > 0)
                    return Json(new { Resultado = 1, MenuFavorito = Favorito.First().MENUFAVORITO, Datos = Favorito.ToList() });
                else
                    return Json(new { Resultado = 0 });
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0 });
            }
        }
        [HttpPost]
        public async Task<JsonResult> Crear(MenuFavoritoMD modelo)
        {
            try
            {
                using (FavoritoPrc Menu = new FavoritoPrc(Motor))
                {
                    modelo.USUARIO = Motor.Certificado.Usuario;
                    // USUARIO is already set, but a null or empty CODMENUWEB ends here with
                    // Resultado 0 and Crear is never called.
                    if(string.IsNullOrEmpty(modelo.CODMENUWEB))
                        return Json(new { Resultado = 0 });
                    await Menu.Crear(modelo);
                    // Nombre is read from the model after Crear has run.
                    return Json(new { Resultado = 1, Nombre = modelo.MENUFAVORITO });
                }

            }

            catch (Exception ex)
            {
                return Json(new { Resultado = 0 });
            }
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<JsonResult> Eliminar(MenuFavoritoMD Modelo)
        {
            try
            {
                using (FavoritoPrc Menu = new FavoritoPrc(Motor))
                {
                    Modelo.USUARIO = Motor.Certificado.Usuario;
                    bool Respuesta = await Menu.Eliminar(Modelo);
                    // Unlike the other actions, Resultado is the string "1" or "0" here, so
                    // clients comparing it with a number must allow for that.
                    if (Respuesta)
                        return Json(new { Resultado = "1" });
                    else
                        return Json(new { Resultado = "0" });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = "0" });
            }
        }
        public async Task<MenuFavoritoMD> Editar(MenuFavoritoMD Modelo)
        {
            try
            {

                MenuFavoritoMD Respuesta;
                using (FavoritoPrc Menu = new FavoritoPrc(Motor))
                {
                    Modelo.USUARIO = Motor.Certificado.Usuario;
                    Respuesta = await Menu.Editar(Modelo);

                }
                return Respuesta;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

    }
}
