/*
 * Registers a request to run a configured report for the Registraduria integration.
 * ObtenerPeticionReporte looks the report up by code and fills a request with the current user,
 * entity and IP taken from Motor.Certificado. RegistraduriaBD then inserts that request.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using RegistraduriaBD = EvbeLio.PP.BD.RegistraduriaBD;

namespace EvbeLio.PE.Proceso
{
    public class GenerarReportePrc : BasePrc
    {
        public GenerarReportePrc(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// The report code is read through Motor.LeerConfiguracion2 under RNEC_REP_COD and parsed
        /// with decimal.Parse, so a non-numeric value throws a FormatException before any request
        /// is built.
        /// </summary>
        public decimal? GenerarPeticionReporteRegistraduria(SolicitudReporteRegistraduria_M modelo)
        {
            // Obtenemos el código del reporte (se crea en la base de datos)
            var codReporte = decimal.Parse(Motor.LeerConfiguracion2("RNEC_REP_COD", "12139"));

            // Creamos el objeto de la petición de reporte
            var peticionReporte = ObtenerPeticionReporte(codReporte);

            // Creamos la petición
            using (RegistraduriaBD regBD = new RegistraduriaBD(Motor))
            {
                // The nullable value returned by the insert is passed back unchanged.
                return regBD.InsertarPeticionReporte(peticionReporte);
            }
        }

        /// <summary>
        /// The request starts in state "I" with an empty parameter XML, and its name, weight and
        /// report code are copied from the report that was found.
        /// </summary>
        private PeticionReporte_M ObtenerPeticionReporte(decimal codReporte)
        {
            using (ReportePrc reporte = new ReportePrc(Motor))
            {
                // Obtenemos el reporte a partir de su código
                Reporte_MPE reporteEncontrado = reporte.Seleccionar(codReporte);
                // A missing report stops the process with an ApplicationException that names the
                // code.
                if (reporteEncontrado == null)
                    throw new ApplicationException($"No existe el reporte con código {codReporte}");

                // Creamos la petición del reporte
                var peticion = new Peticion_MPE()
                {
                    PETICION = reporteEncontrado.REPORTE,
                    USUARIO = Motor.Certificado.Usuario,
                    PETICIONTIPO = "AP5",
                    PARAMXML = string.Empty,
                    ESTADO = "I", // I: iniciando
                    ESTADODESCRIPCION = "Iniciado",
                    PROPIETARIO = "ND",
                    CODCONEXION = Motor.Certificado.Entidad,
                    PESO = reporteEncontrado.PESO,
                    CODREPORTE = reporteEncontrado.CODREPORTE,
                    USUARIOIP = Motor.Certificado.UsuarioIP,
                    FECHA = DateTime.Now
                };

                return new PeticionReporte_M
                {
                    Peticion = peticion,
                    Reporte = reporteEncontrado
                };
            }

        }
    }
}
