/*
 * Sends a user's favourite-menu entries to a web API and returns its replies. Each method builds a
 * URL from the APIUrl setting with CodigoServicio=3, hands the model to a new UtilHGPrc, and
 * disposes it once the awaited call returns. The HTTP verb picks the operation: GET to search,
 * POST to create, DELETE to remove and PUT to edit. Buscar, Eliminar and Editar overwrite the
 * model's USUARIO with the certificate's user before sending.
 */
using EVROLIN.FV.MD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;

namespace EVROLIN.HG.Proceso
{
    public class FavoritoPrc : BasePrc
    {
        public FavoritoPrc(Motor MotorBD) : base(MotorBD)
        {
        }
        public async System.Threading.Tasks.Task<List<MenuFavoritoMD>> Buscar(MenuFavoritoMD Modelo)
        {
            // USUARIO is set before serializing, so the current user also goes into the query
            // string built next.
            Modelo.USUARIO = Motor.Certificado.Usuario;
            var Serializar = SerializarObjetoUrl(Modelo);
            var Buscar = LeerAppSetting("APIUrl") + $"/api/servicios?CodigoServicio=3&{Serializar}";
            List<MenuFavoritoMD> Lista;
            using (var Proceso = new UtilHGPrc(Motor))
            {
                Lista = await Proceso.SolicitudApiAsync<List<MenuFavoritoMD>>(Buscar, "GET", Modelo);
            }
            return Lista;
        }

        public async System.Threading.Tasks.Task<MenuFavoritoMD> Crear(MenuFavoritoMD Modelo)
        {
            // Unlike the other methods, Crear leaves USUARIO as the caller set it.
            var Buscar = LeerAppSetting("APIUrl") + "/api/Servicios?CodigoServicio=3";
            MenuFavoritoMD modelo;
            using (var Proceso = new UtilHGPrc(Motor))
            {
                modelo = await Proceso.SolicitudApiAsync<MenuFavoritoMD>(Buscar, "POST", Modelo);
            }
            return modelo;
        }

        public async System.Threading.Tasks.Task<bool> Eliminar(MenuFavoritoMD Modelo)
        {
            Modelo.USUARIO = Motor.Certificado.Usuario;
            var Buscar = LeerAppSetting("APIUrl") + "/api/Servicios?CodigoServicio=3";
            bool Respuesta;
            using (var Proceso = new UtilHGPrc(Motor))
            {
                Respuesta = await Proceso.SolicitudApiAsync<bool>(Buscar, "DELETE", Modelo);
            }
            return Respuesta;
        }
        public async System.Threading.Tasks.Task<MenuFavoritoMD> Editar(MenuFavoritoMD Modelo)
        {
            Modelo.USUARIO = Motor.Certificado.Usuario;
            var Buscar = LeerAppSetting("APIUrl") + "/api/Servicios?CodigoServicio=3";
            MenuFavoritoMD Respuesta;
            using (var Proceso = new UtilHGPrc(Motor))
            {
                Respuesta = await Proceso.SolicitudApiAsync<MenuFavoritoMD>(Buscar, "PUT", Modelo);
            }
            return Respuesta;
        }
    }
}
