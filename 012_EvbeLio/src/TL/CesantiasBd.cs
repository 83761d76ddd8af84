using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.TL.BD
{
    /// <summary>
    /// BD del trámite de cesantías parciales (módulo TL, TRAMITE_TTL) y de su enlace con la petición del reporte
    /// que lo resuelve (reportes 100222/100223 de ReportesUC). El tipo de trámite se lee del appSetting
    /// TipoTramiteCesantiasParciales, como AusenciaBD lee TipoTramitePadreCargaDocumentos.
    /// </summary>
    public class CesantiasBd : BaseBD
    {
        public CesantiasBd(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// El último trámite de cesantías parciales del empleado (el parámetro del reporte), o 0 si no tiene.
        /// </summary>
        public long ObtenerTramiteCesantiasParciales(decimal CodEmpleado)
        {
            decimal CodTipoTramite = decimal.Parse(UtilHG.LeerAppSettings("TipoTramiteCesantiasParciales", "0"));
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "SELECT MAX(CodTramite) FROM Tramite_TTL " +
                                      " WHERE CodEmpleado = " + Motor.CrearParam(Comando, "CodEmpleado", CodEmpleado) +
                                      " AND CodTipoTramite = " + Motor.CrearParam(Comando, "CodTipoTramite", CodTipoTramite);
                object Valor = Motor.LeerEscalar(Comando);
                return Valor == null || Valor == DBNull.Value ? 0 : Convert.ToInt64(Valor);
            }
        }

        /// <summary>
        /// La petición enlazada al trámite, como texto, o "" si no tiene.
        /// </summary>
        public string ConsultarPeticionTramite(long CodTramite)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "SELECT CodPeticion FROM PeticionXTramite_TTL " +
                                      " WHERE CodTramite = " + Motor.CrearParam(Comando, "CodTramite", CodTramite);
                object Valor = Motor.LeerEscalar(Comando);
                return Valor == null || Valor == DBNull.Value ? "" : Valor.ToString();
            }
        }

        public void InsertarPeticionTramite(long CodTramite, long CodPeticion)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "INSERT INTO PeticionXTramite_TTL (CodTramite, CodPeticion) VALUES (" +
                                      Motor.CrearParam(Comando, "CodTramite", CodTramite) + ", " +
                                      Motor.CrearParam(Comando, "CodPeticion", CodPeticion) + ")";
                Motor.EjecutarNoQuery(Comando);
            }
        }

        public void ActualizarPeticionTramite(long CodTramite, long CodPeticion)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "UPDATE PeticionXTramite_TTL SET CodPeticion = " + Motor.CrearParam(Comando, "CodPeticion", CodPeticion) +
                                      " WHERE CodTramite = " + Motor.CrearParam(Comando, "CodTramite", CodTramite);
                Motor.EjecutarNoQuery(Comando);
            }
        }
    }
}
