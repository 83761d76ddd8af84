using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using Xunit;

namespace EvbeLio.Tests.Rpt
{
    // Parts 050 (EvbeLio.Rpt.HG), 042 (EvbeLio.Rpt.PP) and 062 (EvbeLio.Rpt.CL): the report classes that the EP
    // creates by name for AP5/PR5/AP3 and GC requests, and rules their flat files rest on.
    public class ReportesTests
    {
        // The EP's CrearObjetoReporte takes "EvbeLio.Rpt." + Modulo + "." + Tipo from the loaded library and creates it with
        // (Motor), public or not. Creating one here would reach PeticionBD's EF6 context, which needs .NET Framework, so the
        // tests check what that lookup rests on: the name, the contract and the constructor.
        private static readonly BindingFlags Constructores = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static IEnumerable<Type> TiposLibreria()
        {
            try { return typeof(Motor).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null); }
        }

        private static bool EsReporte(Type t)
        {
            try
            {
                return !t.IsNested && t.Namespace != null && t.Namespace.StartsWith("EvbeLio.Rpt.") && !t.IsAbstract
                       && (typeof(IArchivosPLanos).IsAssignableFrom(t) || typeof(IArchivosPLanosGestorConsulta).IsAssignableFrom(t));
            }
            catch (TypeLoadException) { return false; } // web types of the library that .NET 10 cannot load
        }

        [Theory]
        [InlineData("HG", "ExportarFiltro", typeof(IArchivosPLanos))]                   // what 058's ExportarFiltroPrc queues (AP5)
        [InlineData("HG", "SQLDinamico", typeof(IArchivosPLanos))]
        [InlineData("HG", "GestorConsulta", typeof(IArchivosPLanosGestorConsulta))]     // GC requests
        [InlineData("PP", "DistribucionAreas", typeof(IArchivosPLanos))]
        [InlineData("CL", "UgppArchivoV5", typeof(IArchivosPLanos))]                    // five pieces in one class
        [InlineData("CL", "ArchivoMovimientoContableObrifen", typeof(IArchivosPLanos))] // three pieces in one class
        [InlineData("CL.TestPlanosHumano", "ArchivoVeltenexV2", typeof(IArchivosPLanos))] // internal class
        public void La_peticion_nombra_un_reporte_que_el_EP_puede_crear(string modulo, string tipo, Type contrato)
        {
            Type reporte = typeof(Motor).Assembly.GetType("EvbeLio.Rpt." + modulo + "." + tipo);

            Assert.NotNull(reporte);
            Assert.True(contrato.IsAssignableFrom(reporte));
            Assert.NotNull(reporte.GetConstructor(Constructores, null, new[] { typeof(Motor) }, null));
        }

        [Fact]
        public void Cada_reporte_Rpt_de_la_libreria_tiene_su_constructor_Motor()
        {
            var reportes = TiposLibreria().Where(EsReporte).ToList();
            Assert.True(reportes.Count > 300, reportes.Count.ToString());

            Assert.Empty(reportes.Where(t => t.GetConstructor(Constructores, null, new[] { typeof(Motor) }, null) == null).Select(t => t.FullName));
        }

        [Theory]
        [InlineData("Peña, José", "Pena  Jos ")] // ñ to n, comma and any character above 127 to a space
        [InlineData("MUÑOZ", "MUNOZ")]
        [InlineData("CALLE 10 # 5-20", "CALLE 10 # 5-20")]
        public void El_archivo_de_inscripcion_Bancolombia_limpia_los_caracteres_especiales(string texto, string esperado)
        {
            // Built without its constructor (see above); the rule uses no field.
            var reporte = (EvbeLio.Rpt.CL.ArchivoInscripcionCuentasBancolombia)RuntimeHelpers.GetUninitializedObject(typeof(EvbeLio.Rpt.CL.ArchivoInscripcionCuentasBancolombia));

            Assert.Equal(esperado, reporte.ReemplazarCaracteresEspeciales(new StringBuilder(texto)).ToString());
        }

        [Theory]
        [InlineData("ABCDEFGHIJ", 8, "ABCDEFGH", "CDEFGHIJ")]
        [InlineData("510505", 4, "5105", "0505")]
        [InlineData("05", 4, "05", "05")]        // shorter than the length: left whole
        [InlineData(null, 4, null, null)]
        public void La_interfaz_Epicor_corta_campos_al_largo_y_toma_los_ultimos(string valor, int largo, string primeros, string ultimos)
        {
            var reporte = (EvbeLio.Rpt.CL.InterfazContableEpicorAnticipo)RuntimeHelpers.GetUninitializedObject(typeof(EvbeLio.Rpt.CL.InterfazContableEpicorAnticipo));

            Assert.Equal(primeros, reporte.LimitarCaracteres(valor, largo));
            Assert.Equal(ultimos, reporte.SubstraerUltimosCaracteres(valor, largo));
        }

        [Theory]
        [InlineData("CALLE 10, 5-20", "\"CALLE 10, 5-20\"")]   // the comma stays inside one field
        [InlineData("CARRERA \"7\", SUR", "\"CARRERA \"\"7\"\", SUR\"")]
        [InlineData("CALLE 10 # 5-20", "CALLE 10 # 5-20")]
        public void La_informacion_exogena_no_parte_una_direccion_con_coma(string direccion, string campo)
        {
            // InformacionExogena, InformacionExogenaSQL, 1001, 1002 and 1001SQL quote the address through this rule.
            MethodInfo regla = typeof(EvbeLio.Rpt.CL.InformacionExogena1001SQL).GetMethod("CampoCsv", BindingFlags.Static | BindingFlags.NonPublic);

            Assert.NotNull(regla);
            Assert.Equal(campo, regla.Invoke(null, new object[] { direccion }));
        }

        [Theory]
        [InlineData("BANCO DE BOGOTA, S.A.", "\"BANCO DE BOGOTA, S.A.\"")]   // the comma stays inside one field
        [InlineData("PEREZ GOMEZ JUAN", "PEREZ GOMEZ JUAN")]
        public void La_sabana_de_suspensiones_no_parte_un_campo_con_coma(string valor, string campo)
        {
            // Every field of a SabanaSuspensionesPensionados line goes through this rule before its comma.
            MethodInfo regla = typeof(EvbeLio.Rpt.CL.InformacionExogena1001SQL).GetMethod("CampoCsv", BindingFlags.Static | BindingFlags.NonPublic);

            Assert.NotNull(regla);
            Assert.Equal(campo, regla.Invoke(null, new object[] { valor }));
        }

        [Fact]
        public void La_hoja_de_conceptos_UGPP_V5_numera_desde_la_fila_11()
        {
            // The concept sheet of UgppArchivoV5: its detail starts at row 11, numbered 1, one row per concept.
            var reporte = (EvbeLio.Rpt.CL.UgppArchivoV5)RuntimeHelpers.GetUninitializedObject(typeof(EvbeLio.Rpt.CL.UgppArchivoV5));
            var conceptos = new List<EvbeLio.Rpt.CL.InfoDatosConceptos_M>
            {
                new EvbeLio.Rpt.CL.InfoDatosConceptos_M { CodConcepto = "C1", NomConcepto = "SUELDO", CuentaContable = "5105", TipoPago = "1", Clasificacion = "A" },
                new EvbeLio.Rpt.CL.InfoDatosConceptos_M { CodConcepto = "C2", NomConcepto = "HORAS EXTRA", CuentaContable = "5110", TipoPago = "1", Clasificacion = "A" }
            };
            string ruta = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            var archivo = new SpreadsheetLight.SLDocument();
            reporte.DetalleConceptos(archivo, conceptos);
            archivo.SaveAs(ruta);

            try
            {
                using var libro = new ClosedXML.Excel.XLWorkbook(ruta);
                var hoja = libro.Worksheet(1);
                Assert.Equal(new[] { "1", "SUELDO", "2", "HORAS EXTRA", "" },
                    new[] { hoja.Cell(11, 1).GetString(), hoja.Cell(11, 4).GetString(), hoja.Cell(12, 1).GetString(), hoja.Cell(12, 4).GetString(), hoja.Cell(13, 4).GetString() });
            }
            finally { File.Delete(ruta); }
        }

        [Theory]
        [InlineData(0, "SELECT CODEMPLEADO FROM EMPLEADO_TH")]
        [InlineData(1, "2024-03-31")] // type F is read as a yyyy/MM/dd date
        public void ExportarFiltro_lee_los_parametros_de_la_peticion_que_deja_el_filtro_web(int posicion, string esperado)
        {
            // The XML as 058's ExportarFiltroPrc writes it for the AP5 request.
            var peticion = new EVROLIN.HG.Comun.PeticionReporte
            {
                Params = new List<EVROLIN.HG.Comun.PeticionReporte.Param>
                {
                    new EVROLIN.HG.Comun.PeticionReporte.Param { Cod = 1, TipoDato = "T", Valor = "SELECT CODEMPLEADO FROM EMPLEADO_TH" },
                    new EVROLIN.HG.Comun.PeticionReporte.Param { Cod = 2, TipoDato = "F", Valor = "2024/03/31" }
                }
            };
            Type tipo = typeof(EvbeLio.Rpt.HG.ExportarFiltro);
            object reporte = RuntimeHelpers.GetUninitializedObject(tipo);
            tipo.GetField("sParamXML", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(reporte, EVROLIN.HG.Comun.Xml.Serializar(peticion));

            object valor = tipo.GetMethod("ResultadoParametro", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(reporte, new object[] { posicion });

            Assert.Equal(esperado, valor is DateTime fecha ? fecha.ToString("yyyy-MM-dd") : valor);
        }

        [Fact]
        public void La_exportacion_de_nomina_electronica_deja_vacia_una_respuesta_sin_guardar()
        {
            // A stored submission whose RESPONSE is NULL reaches ConvertBase as "" (DBNull.ToString()).
            var reporte = (EvbeLio.Rpt.CL.NominaElectronicaExcel)RuntimeHelpers.GetUninitializedObject(typeof(EvbeLio.Rpt.CL.NominaElectronicaExcel));

            Assert.Equal("", reporte.ConvertBase(""));
        }

        [Fact]
        public void Fallecidos_vigentes_busca_la_nomina_y_el_centro_de_costo_cada_uno_en_su_columna()
        {
            // Ejecutar reads request parameter 0 as the cost centre and 1 as the payroll, and hands them on in that order.
            var reporte = (EvbeLio.Rpt.CL.FallecidoVigente)RuntimeHelpers.GetUninitializedObject(typeof(EvbeLio.Rpt.CL.FallecidoVigente));
            reporte.Motor = SinServidor.NuevoMotor();
            var consulta = reporte.Motor.CrearCommand();
            typeof(EvbeLio.Rpt.CL.FallecidoVigente).GetMethod("PrepararSentencia", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(reporte, new object[] { consulta, "CC01", "NOM07" });

            object ValorDe(string columna) => ((System.Data.IDataParameter)consulta.Parameters[
                System.Text.RegularExpressions.Regex.Match(consulta.CommandText, columna + @" = (@\w+)").Groups[1].Value]).Value;
            Assert.Equal("NOM07", ValorDe("LB.CODNOMINA"));
            Assert.Equal("CC01", ValorDe("VD.CODCENTROCOSTO"));
        }

        [Fact]
        public void La_sabana_de_pensionados_da_la_edad_de_una_fecha_de_nacimiento_leida_del_lector()
        {
            // Ejecutar hands the birth date column on as the reader value's ToString(), with its time part.
            var reporte = (EvbeLio.Rpt.CL.SabanaPensionadosYBenficiariosNomina)RuntimeHelpers.GetUninitializedObject(typeof(EvbeLio.Rpt.CL.SabanaPensionadosYBenficiariosNomina));
            var nacimiento = DateTime.Today.AddYears(-70).AddDays(-1);

            Assert.Equal("70", reporte.EdadPensionado(nacimiento.ToString()));
        }

        [Fact]
        public void La_sabana_de_nomina_V3_ubica_el_fondo_de_una_lista_con_espacios_tras_las_comas()
        {
            // Parameter 2 "1, 3": the query binds the trimmed codes, so the database answers "3".
            MethodInfo buscar = typeof(EvbeLio.Rpt.CL.SabanaNominaV3).GetMethod("BuscarIndiceTipoFondo", BindingFlags.Instance | BindingFlags.NonPublic);
            object reporte = RuntimeHelpers.GetUninitializedObject(typeof(EvbeLio.Rpt.CL.SabanaNominaV3));

            Assert.Equal(1, buscar.Invoke(reporte, new object[] { "1, 3".Split(','), "3" }));
        }
    }
}
