/*
 * Queries a remote API for process records. Buscar writes the current user into the caller's
 * model, serializes the model into query-string pairs and appends them after CodigoServicio to the
 * APIUrl setting plus /api/servicios. It then issues a GET through UtilHGPrc and returns the
 * deserialized list.
 */
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EVROLIN.PRC.MD; // ProcesoMD: the web's ProcesosController names it here (SL.PRC.MD is no namespace of this code)
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EVROLIN.HG.Proceso
{
    public class ProcesoPrc : BasePrc
    {
        public ProcesoPrc(Motor MotorBD)
            : base(MotorBD)
        {
        }

        public async Task<List<ProcesoMD>> Buscar(string CodigoServicio, ProcesoMD Modelo )
        {
            string Buscar = string.Empty;
            
            Modelo.USUARIO = Motor.Certificado.Usuario;
            var Serializar = SerializarObjetoUrl(Modelo);
            
            Buscar = LeerAppSetting("APIUrl") + "/api/servicios?CodigoServicio=" + CodigoServicio + "&" + Serializar;
            
            using (var prCUtil = new UtilHGPrc(Motor))
            {
                List<ProcesoMD> modelo = await prCUtil.SolicitudApiAsync<List<ProcesoMD>>(Buscar, "Get", null);
                return modelo;
            }
        }
    }
}
