using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using Xunit;

namespace EvbeLio.Tests.CLProceso
{
    // The EP's ICAC (severance-interest assignment) and CF (payroll confirmation) jobs, as Principal runs them:
    // both begin with the user's permission, read from the database; no SQL Server listens on 127.0.0.1.
    public class InteresesCesantiasJobsTests
    {
        [Fact]
        public void ICAC_toma_su_ParamXML_y_llega_a_la_BD()
        {
            var parametros = (IntCesAsignarParam)Xml.Deserializar(typeof(IntCesAsignarParam),
                "<IntCesAsignarParam><CodEntidad>3</CodEntidad><Accion>A</Accion><CodProceso>0</CodProceso>" +
                "<Proceso>Intereses</Proceso><ProcesoTipo>ICAC</ProcesoTipo><Fecha>2024-12-31T00:00:00</Fecha></IntCesAsignarParam>");
            Assert.Equal(3m, parametros.CodEntidad);
            using (var prc = new InteresesCesantiasPrc(SinServidor.NuevoMotor()))
            {
                prc.IniciarAsignacion(9, parametros);
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.Asignar());
                Assert.Contains("SQL Server", ex.ToString());
            }
        }

        [Fact]
        public void CF_inicializa_la_confirmacion_y_llega_a_la_BD()
        {
            using (var prc = new ConfirmarNominaPrc(SinServidor.NuevoMotor()))
            {
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.InicializarConfirmacionNomina(9, "N202412", false));
                Assert.Contains("SQL Server", ex.ToString());
            }
        }

        // A sustanciación action reads the permission from the database also for a login name made only of digits.
        [Fact]
        public void El_permiso_de_sustanciar_se_consulta_tambien_para_un_usuario_numerico()
        {
            var motor = SinServidor.NuevoMotor();
            motor.Certificado.Usuario = "1234";
            Exception ex = Assert.ThrowsAny<Exception>(() => InteresesCesantiasPrc.ValidarPermiso(motor, "SustaciarIntCesan", "S"));
            Assert.Contains("SQL Server", ex.ToString());
        }
    }
}
