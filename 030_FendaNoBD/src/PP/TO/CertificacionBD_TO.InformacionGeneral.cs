/*
 * Builds one certification header in a single query, filling each lookup field with a correlated
 * subquery on the certification row. A missing state, reason or process row therefore leaves that
 * field null instead of dropping the header. The method returns null when no certification has the
 * code, and `SingleOrDefault` throws if several rows share it.
 */
using System.Linq;
using FendaNo.Modelo.PP.TO;

namespace FendaNo.BD.PP.TO
{
    public partial class CertificacionBD_TO
    {
        /// <summary>
        /// Encabezado de la certificación: la fecha es la del paso 2 si lo tiene, si no la del último paso; motivo, estado y
        /// radicado (lógica de su homónima de EvbeLio.PP.BD.CertificacionBD).
        /// </summary>
        public InformacionGeneral_TO CargarInformacionGeneral(decimal codCertificacion)
        {
            // The date sort puts step-2 rows ahead of all others, so a step-2 row wins even when a
            // later step has a newer date. Among several step-2 rows, the latest date wins. With
            // no process rows, the nullable cast makes `Fecha` null.
            return _certificacionContexto.Certificacion_MPP
                    .Where(CR => CR.CODCERTIFICACION == codCertificacion)
                    .Select(CR => new InformacionGeneral_TO
                    {
                        Fecha = (_certificacionContexto.ProcesoCertificacion_MPP
                                .Where(PC => PC.CODCERTIFICACION == CR.CODCERTIFICACION)
                                .OrderByDescending(PC => PC.CODPROCESOPASOCERT == 2 ? 1 : 0)
                                .ThenByDescending(PC => PC.FECHA)
                                .Select(PC => (System.DateTime?)PC.FECHA)
                                .FirstOrDefault()),
                        CodEstadoCertificacion = CR.CODESTADOCERTIFICACION,
                        EstadoCertificacion = _certificacionContexto.EstadoCertificacion_MPP.Where(EC => EC.CODESTADOCERTIFICACION == CR.CODESTADOCERTIFICACION).Select(EC => EC.ESTADOCERTIFICACION).FirstOrDefault(),
                        MotivoCertificacion = _certificacionContexto.MotivoCertificacion_MPP.Where(MC => MC.CODMOTIVOCERTIFICACION == CR.CODMOTIVOCERTIFICACION).Select(MC => MC.MOTIVOCERTIFICACION).FirstOrDefault(),
                        FechaRespuesta = CR.FECHANURF,
                        CodigoRadicacion = CR.NUMERONURF,
                        RadicadoPorOficio = CR.RADICADOPOROFICIO
                    }).SingleOrDefault();
        }
    }
}
