using System.Linq;
using Dapper;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.PP.TO
{
    public partial class PensionadoConsultaBD_TO
    {
        /// <summary>
        /// Usuario activo con el permiso sobre el objeto (sin distinguir mayúsculas en el objeto) que tiene menos pensiones
        /// asignadas de vinculaciones en estado 4; null si nadie lo tiene. Lógica de su homónima de EvbeLio.PP.BD.PensionadoConsultaBD,
        /// con los valores como parámetros, sobre la conexión del contexto de nómina de pensionados.
        /// </summary>
        public string BuscarUsuarioAsignar(string objeto, string permiso)
        {
            // parameter marker of the provider the settings choose (Oracle ":", SQL Server "@")
            string p = Motor.Settings.ProveedorBD == (int)Comun.EnumProveedorBD.Oracle ? ":" : "@";
            string sql = @"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN P.CODPENSION IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ACCIONOBJETO_TH AO
                        INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                        INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE UPPER(AO.OBJETO) = UPPER(" + p + @"objeto)
                        AND AO.PERMISO = " + p + @"permiso
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN VINCULACION_TPP V ON V.CODVINCULACIONESTADO = 4
                    LEFT JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION
                    LEFT JOIN PENSION_TPP P ON P.CODPENSION = PE.CODPENSION AND P.USUARIOASIGNADO = RU.USUARIO
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";
            return _contexto.Database.GetDbConnection().Query<string>(sql, new { objeto, permiso }).FirstOrDefault();
        }
    }
}
