/*
 * Checks the EP's ProcesoSeccion configuration. LeerSeccion opens any file as an exe config, so
 * one test reads the EP project's real App.config and requires every listed process to name a
 * loadable IProceso class with a (Motor) constructor. The other writes throwaway configs to show
 * that entries are looked up by ProcesoTipo, with the element tag matched in any casing, and that
 * an unlisted type gives null.
 */
using System.Configuration;
using System.Reflection;
using EvbeLio.EP;
using Xunit;

namespace EvbeLio.Tests.EP
{
    public class ProcesoSeccionTests
    {
        private static string RutaAppConfig()
        {
            // Walks up from the test output directory until a parent holds 027_EvbeLioEP; if none
            // does, dir becomes null at the root and the loop throws.
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "027_EvbeLioEP"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "027_EvbeLioEP", "App.config");
        }

        private static ProcesoSeccion LeerSeccion(string rutaConfig)
        {
            // The file map lets ConfigurationManager read a file other than the test host's own
            // config; level None merges no user files.
            var mapa = new ExeConfigurationFileMap { ExeConfigFilename = rutaConfig };
            var config = ConfigurationManager.OpenMappedExeConfiguration(mapa, ConfigurationUserLevel.None);
            return (ProcesoSeccion)config.GetSection(nameof(ProcesoSeccion));
        }

        [Fact]
        public void Cada_proceso_del_AppConfig_nombra_una_clase_IProceso_de_la_build_con_constructor_Motor()
        {
            // What the EP does for a record whose type is in ProcesoSeccion: take Ensamblado and
            // Clase from the entry and create the class with (Motor) as an IProceso.
            ProcesoSeccion seccion = LeerSeccion(RutaAppConfig());
            Assert.NotEmpty(seccion.ProcesoElementos);

            foreach (Proceso proceso in seccion.ProcesoElementos)
            {
                // GetType returns null for a missing class, so the next assert's message names
                // type, class and assembly.
                Type tipo = Assembly.Load(proceso.Ensamblado).GetType(proceso.Clase);
                Assert.True(tipo != null, proceso.ProcesoTipo + ": " + proceso.Clase + " no esta en " + proceso.Ensamblado);
                Assert.True(typeof(EVROLIN.HG.Proceso.IProceso).IsAssignableFrom(tipo), proceso.Clase);
                Assert.NotNull(tipo.GetConstructor(new[] { typeof(EVROLIN.HG.BD.Motor) }));
            }
        }

        [Theory]
        [InlineData("Proceso", "XYZ", "Ens.Clase")]     // a listed type is taken from the section
        [InlineData("proceso", "XYZ", "Ens.Clase")]     // the tag is matched in any casing
        [InlineData("Proceso", "AP5", null)]            // any other type is left to the built-in switch
        public void El_tipo_se_busca_por_ProcesoTipo(string etiqueta, string tipoBuscado, string claseEsperada)
        {
            string ruta = Path.GetTempFileName();
            File.WriteAllText(ruta, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections><section name=""ProcesoSeccion"" type=""EvbeLio.EP.ProcesoSeccion, EvbeLio.EP"" /></configSections>
  <ProcesoSeccion><Procesos><" + etiqueta + @" ProcesoTipo=""XYZ"" Ensamblado=""Ens"" Clase=""Ens.Clase"" /></Procesos></ProcesoSeccion>
</configuration>");
            try
            {
                // Row AP5 expects null, so the indexer returns null for an unlisted type rather
                // than throwing.
                Proceso proceso = LeerSeccion(ruta).ProcesoElementos[tipoBuscado];
                Assert.Equal(claseEsperada, proceso?.Clase);
            }
            finally { File.Delete(ruta); }
        }
    }
}
