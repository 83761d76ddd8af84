/*
 * Loads process-state rows through ProcesoEstadoSelBD and periodically archives and purges old
 * rows. Each Cargar first bumps a per-entity counter kept in a static table shared by all
 * instances. When that counter passes 400, old rows are copied and then deleted. DataSource
 * exposes whatever the last Cargar loaded.
 */
using EVROLIN.HG.BD;
using System;
using System.Collections;
using System.Data;

namespace EVROLIN.HG.Proceso
{
    public class ProcesoEstadoSelPrc : BasePrc
    {

        /// <summary>
        /// The key is the entity code and the value is the number of Cargar calls since the last
        /// purge; being static, the counts outlive any single instance.
        /// </summary>
        private static Hashtable htCuentaConexion = new Hashtable();

        private ProcesoEstadoSelBD bdProcesoSel;

        public ProcesoEstadoSelPrc(Motor Motor): base(Motor)
        {
            bdProcesoSel = new ProcesoEstadoSelBD(Motor);
        }

        private void VerificarEliminar(String CodConexion)
        {
            if (!htCuentaConexion.ContainsKey(CodConexion)) htCuentaConexion.Add(CodConexion, 0);
            int Cuenta = (int)htCuentaConexion[CodConexion];
            // The first call stores 0 and each later call stores one more, so the purge runs on
            // the call that finds 401, which is every 402 calls per key, and then the count
            // restarts at 0.
            if (Cuenta > 400)
            {
                // Se copian y eliminan los procesos de acuerdo con la fecha y hora de fin.
                double DiasEliminar = double.Parse(Motor.LeerConfiguracion(5, "4")) * -1;
                double HorasEliminar = double.Parse(Motor.LeerConfiguracion(7, "25")) * -1;
                DateTime fFin = DateTime.Now.AddDays(DiasEliminar);
                DateTime fSinHora = DateTime.Now.AddHours(HorasEliminar);
                bdProcesoSel.CopiarPorFecha(fFin, fSinHora);
                bdProcesoSel.EliminarPorFecha(fFin, fSinHora);
                htCuentaConexion[CodConexion] = 0;
            }
            else htCuentaConexion[CodConexion] = ++Cuenta;
        }

        public void Cargar(string CodProceso, String Usuario)
        {
            VerificarEliminar(Motor.Certificado.Entidad);
            // For the user HUMANO, in any letter case, the overload without a user argument is
            // used.
            if (Usuario.ToUpper() == "HUMANO") bdProcesoSel.Cargar(CodProceso);
            else bdProcesoSel.Cargar(CodProceso, Usuario);
        }

        public DataTable DataSource
        {
            get
            {
                return bdProcesoSel.DataSource;
            }
        }
        public void EliminarEstado(String Usuario, String Estados)
        {
            bdProcesoSel.Copiar(Usuario, Comun.Util.DividirCaracteres(Estados));
            bdProcesoSel.Eliminar(Usuario, Comun.Util.DividirCaracteres(Estados));
        }

    }
}
