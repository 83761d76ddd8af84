using EVROLIN.HG.BD;
using EVROLIN.NTS.MD;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Sends a user's notes and checklist items to the web service. Every call builds its URL from
    /// the APIUrl setting, the service code and the model serialized as a query string.
    /// </summary>
    public class NotasUsuarioPrc : BasePrc
    {
        /// <summary>
        /// Holds the last response from the service. When Crear has nothing to send, it clears
        /// this field and returns null.
        /// </summary>
        Notas ModeloActual = null;
        NotaListaMD ModeloActual2 = null;

        public NotasUsuarioPrc(Motor MotorBD) : base(MotorBD)
        {

        }

        /// <summary>
        /// Busca las notas del empleado que se envié en el modelo
        /// </summary>
        /// <param name="CodigoServicio"></param>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        public async Task<List<Notas>> Buscar(string CodigoServicio, Notas Modelo)
        {

            string Buscar = string.Empty;
            // The user always comes from the session certificate, so any USUARIO set by the caller
            // is replaced.
            Modelo.USUARIO = Motor.Certificado.Usuario;
            string Serializar = SerializarObjetoUrl(Modelo);
            Buscar = LeerAppSetting("APIUrl") + "/api/servicios?CodigoServicio=" + CodigoServicio + "&" + Serializar;
            List<Notas> modelo;
            using (UtilHGPrc prCUtil = new UtilHGPrc(Motor))
            {
                modelo = await prCUtil.SolicitudApiAsync<List<Notas>>(Buscar, "Get", null);
            }
            return modelo;
        }
        /// <summary>
        /// Crear la nota del empleado que viene en el modelo
        /// </summary>
        /// <param name="CodigoServicio"></param>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        public async Task<Notas> Crear(string CodigoServicio, Notas Modelo)
        {
            // Sends only when the title or the description has non-blank text, or when the list
            // has items. For example, a title of "  ", a null description and an empty list send
            // nothing.
            ModeloActual = null;
            if (!(string.IsNullOrWhiteSpace(Modelo.TITULO) && string.IsNullOrWhiteSpace(Modelo.DESCRIPCION)) || (Modelo.Lista != null && Modelo.Lista.Count > 0))
            {
                List<NotaListaMD> NotaLista = new List<NotaListaMD>();
                NotaListaMD NotaListaMD = new NotaListaMD();
                string Buscar = string.Empty;
                Modelo.ANCLAR = "S";
                Modelo.USUARIO = Motor.Certificado.Usuario;
                // The note code is taken before the items are processed so that new items can
                // point to it.
                Modelo.CODNOTA = Motor.ValorSecuencia("UsuarioNota_TH"); //Secuencia de la tabla UsuarioNota_TH
                Modelo.FECHAUSUARIOINI = DateTime.Now;
                if (Modelo.Lista != null && Modelo.Lista.Count > 0)
                {
                    foreach (NotaListaMD item in Modelo.Lista)
                    {
                        // Only items not yet tied to a note are kept. Items that already carry a
                        // CODNOTA are left out of the list that is sent.
                        if (item.CODNOTA == 0)
                        {
                            item.CODNOTA = Modelo.CODNOTA;
                            if (item.CODNOTALISTA == 0)
                                item.CODNOTALISTA = (Motor.ValorSecuencia("USUARIONOTALISTA_TH") + 1); //Secuencia de la tabla USUARIONOTALISTA_TH
                            NotaLista.Add(item);
                        }
                    }
                    Modelo.Lista = NotaLista;
                }

                // Serialized after the list is replaced, so the query string holds only the kept
                // items.
                string Serializar = SerializarObjetoUrl(Modelo);
                Buscar = LeerAppSetting("APIUrl") + "/api/servicios?CodigoServicio=" + CodigoServicio + "&" + Serializar;
                using (UtilHGPrc prCUtil = new UtilHGPrc(Motor))
                {
                    ModeloActual = await prCUtil.SolicitudApiAsync<Notas>(Buscar, "POST", Modelo);
                }
            }
            return ModeloActual;
        }
        /// <summary>
        /// Edita la nota del empleado que viene en el modelo
        /// </summary>
        /// <param name="CodigoServicio"></param>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        public async Task<Notas> Editar(string CodigoServicio, Notas Modelo)
        {
            List<NotaListaMD> NotaLista = new List<NotaListaMD>();
            NotaListaMD NotaListaMD = new NotaListaMD();
            string Buscar = string.Empty;
            string Serializar = string.Empty;
            Modelo.USUARIO = Motor.Certificado.Usuario;
            if (Modelo.Lista != null && Modelo.Lista.Count > 0)
            {
                // Fetches the stored list items with an empty filter model so the incoming items
                // can be checked against them.
                List<NotaListaMD> Listatotal = await BuscarLista("7", NotaListaMD);
                // Keeps the new items (code 0) plus the items whose code exists in storage under
                // the same note. Items with an unknown code, or a code from another note, are
                // dropped.
                IEnumerable<NotaListaMD> Total = Modelo.Lista.Where(mod => mod.CODNOTALISTA == 0).Union(Listatotal.Join(Modelo.Lista, lis => lis.CODNOTALISTA, mod => mod.CODNOTALISTA, (lis, mod) => new { lis, mod }).Where(a => a.mod.CODNOTA == a.lis.CODNOTA).Select(a => a.mod));
                foreach (NotaListaMD item in Total)
                {
                    if (item.CODNOTALISTA == 0)
                        item.CODNOTALISTA = (Motor.ValorSecuencia("USUARIONOTALISTA_TH") + 1);
                    NotaLista.Add(item);
                }
                Modelo.Lista = NotaLista;
            }

            Serializar = SerializarObjetoUrl(Modelo);
            Buscar = LeerAppSetting("APIUrl") + "/api/servicios?CodigoServicio=" + CodigoServicio + "&" + Serializar;
            using (UtilHGPrc prCUtil = new UtilHGPrc(Motor))
            {
                ModeloActual = await prCUtil.SolicitudApiAsync<Notas>(Buscar, "PUT", Modelo);
            }
            return ModeloActual;
        }
        /// <summary>
        /// Elimina la nota del empleado que viene en el modelo
        /// </summary>
        /// <param name="CodigoServicio"></param>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        public async Task<Notas> Delete(string CodigoServicio, Notas Modelo)
        {
            string Buscar = string.Empty;
            Modelo.USUARIO = Motor.Certificado.Usuario;
            string Serializar = SerializarObjetoUrl(Modelo);
            Buscar = LeerAppSetting("APIUrl") + "/api/servicios?CodigoServicio=" + CodigoServicio + "&" + Serializar;
            using (UtilHGPrc prCUtil = new UtilHGPrc(Motor))
            {
                ModeloActual = await prCUtil.SolicitudApiAsync<Notas>(Buscar, "DELETE", Modelo);
            }
            return ModeloActual;
        }
        /// <summary>
        /// Elimina la nota de la lista que viene en el modelo
        /// </summary>
        /// <param name="CodigoServicio"></param>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        public async Task<NotaListaMD> Delete(string CodigoServicio, NotaListaMD Modelo)
        {
            string Buscar = string.Empty;
            string Serializar = SerializarObjetoUrl(Modelo);
            Buscar = LeerAppSetting("APIUrl") + "/api/servicios?CodigoServicio=" + CodigoServicio + "&" + Serializar;
            using (UtilHGPrc prCUtil = new UtilHGPrc(Motor))
            {
                ModeloActual2 = await prCUtil.SolicitudApiAsync<NotaListaMD>(Buscar, "DELETE", Modelo);
            }
            return ModeloActual2;
        }
        /// <summary>
        /// Edita la nota de la lista que viene en el modelo
        /// </summary>
        /// <param name="CodigoServicio"></param>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        public async Task<NotaListaMD> Editar(string CodigoServicio, NotaListaMD Modelo)
        {

            string Buscar = string.Empty;
            string Serializar = SerializarObjetoUrl(Modelo);
            Buscar = LeerAppSetting("APIUrl") + "/api/servicios?CodigoServicio=" + CodigoServicio + "&" + Serializar;
            using (UtilHGPrc prCUtil = new UtilHGPrc(Motor))
            {
                ModeloActual2 = await prCUtil.SolicitudApiAsync<NotaListaMD>(Buscar, "PUT", Modelo);
            }
            return ModeloActual2;

        }
        /// <summary>
        /// Busca la nota de la lista que viene en el modelo
        /// </summary>
        /// <param name="CodigoServicio"></param>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        public async Task<List<NotaListaMD>> BuscarLista(string CodigoServicio, NotaListaMD Modelo)
        {
            string Buscar = string.Empty;
            string Serializar = SerializarObjetoUrl(Modelo);
            Buscar = LeerAppSetting("APIUrl") + "/api/servicios?CodigoServicio=" + CodigoServicio + "&" + Serializar;
            List<NotaListaMD> modelo;
            using (UtilHGPrc prCUtil = new UtilHGPrc(Motor))
            {
                modelo = await prCUtil.SolicitudApiAsync<List<NotaListaMD>>(Buscar, "Get", null);
            }
            return modelo;
        }
    }
}
