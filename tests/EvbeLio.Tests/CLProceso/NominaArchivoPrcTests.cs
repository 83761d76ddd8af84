using System;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using Xunit;

namespace EvbeLio.Tests.CLProceso
{
    // NominaArchivo1Prc (MEN payroll file 1, an IArchivoImportacion): each line comes as the XML of a ParamProcesar; once its
    // columns pass the structure, it opens the line's transaction and reads the "MENNOMARC1" rules (ValidarArchivoPrc), and no
    // SQL Server listens on 127.0.0.1.
    public class NominaArchivoPrcTests
    {
        [Fact]
        public void Linea_valida_llega_a_la_BD_antes_de_sus_reglas()
        {
            string estructura = "<Estructura><Columna name=\"ACCION\" type=\"String\" nullable=\"0\"/>" +
                "<Columna name=\"VIGENCIA\" type=\"String\" nullable=\"0\"/></Estructura>";
            string param = Xml.Serializar(new ParamProcesar("I", "I,2024", ",", 0, estructura, 1, ""));
            using (var prc = new NominaArchivo1Prc(SinServidor.NuevoMotor()))
            {
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.Procesar(param, true));
                bool rechazada = false;
                for (Exception e = ex; e != null; e = e.InnerException)
                    rechazada |= e is System.Data.SqlClient.SqlException;
                Assert.True(rechazada, ex.ToString());
            }
        }
    }
}
