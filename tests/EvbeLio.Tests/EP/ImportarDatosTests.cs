using EvbeLio.CL.Proceso;
using EvbeLio.Rpt.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using Xunit;

namespace EvbeLio.Tests.EP
{
    // The generic flat-file import (ImportarDatosPrc): what the EP runs for an IMP request, with the ParamImportar that
    // ImportarDatosFltUC stores for an item without its own case; it creates the item's IArchivoImportacion by name.
    public class ImportarDatosTests
    {
        [Fact]
        public void Peticion_IMP_pasa_a_proceso_en_la_BD()
        {
            string xml = Xml.Serializar(new ParamImportar(15, ",", "I", "IMPARCHIVO", "Dependencia", ""));
            var param = (ParamImportar)Xml.Deserializar(typeof(ParamImportar), xml);
            using (var prc = new ImportarDatosPrc(SinServidor.NuevoMotor()))
            {
                prc.Inicializar(param.CodArchivo, param.Separador, 7, param.Accion, param.CodProcesoGrupo, param.Item, param.ParamOpcionalesXML);
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.Ejecutar());
                Assert.Contains("SQL Server", ex.ToString());
                // the request goes to Proceso through 012's ImportarArchivoPlano, the import's first step
                Assert.Contains("ImportarArchivoPlano.Inicializar", ex.StackTrace);
            }
        }

        [Fact]
        public void El_item_crea_su_proceso_de_importacion_por_nombre()
        {
            var motor = SinServidor.NuevoMotor();
            IArchivoImportacion prc = new CrearObjetoReporte(motor).ObtenerInstanciaImportacion("EvbeLio.CL.Proceso", "NominaArchivo1Prc", motor);
            Assert.IsType<NominaArchivo1Prc>(prc);
        }
    }
}
