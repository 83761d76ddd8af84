/*
 * Queries the database context for educational establishments and their staff, and returns plain
 * result objects. ObtenerDependencias narrows the active dependencies by code and name filters and
 * yields code pairs, which is the shape Filtrar takes as input to load and refine establishment
 * rows. The other methods look up records by a dependency code: teaching staff, administrative
 * staff and branch sites by prefix, and institution records by exact code. Every method goes
 * through one lazily created context that the instance keeps and reuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using EVROLIN.HG.BD;
using EvbeLio.EO.Modelo;
using EvbeLio.EO.BD.Contexto;

namespace EvbeLio.EO.BD
{
    public class ConsultaVacantesBD : BaseBD
    {
        /// <summary>
        /// The engine goes to the base class, which exposes it as Motor; it is used later to create
        /// the context and to read settings.
        /// </summary>
        public ConsultaVacantesBD(Motor MotorBD)
            : base(MotorBD)
        {

        }

        /// <summary>
        /// Backing store for BDContexto; it stays null until the first query on this instance.
        /// </summary>
        private BDContextoConsultaVacantes _BDContexto { get; set; }
        /// <summary>
        /// Creates the context from the inherited Motor on first access and returns the same object
        /// afterwards, so every query method of this instance works against one context.
        /// </summary>
        private BDContextoConsultaVacantes BDContexto
        {
            get
            {
                if (_BDContexto == null)
                    _BDContexto = new BDContextoConsultaVacantes(Motor);
                return _BDContexto;
            }
        }

        /// <summary>
        /// Builds one deferred query over active dependencies, adds a Where for each non-blank
        /// filter in the model, and runs it once at ToList. Blank filters add nothing, so an empty
        /// model returns every active dependency. Only the two codes are projected, giving the
        /// pairs that Filtrar expects.
        /// </summary>
        public List<DependenciaItem> ObtenerDependencias(EstablecimientoEducativo_MEO Modelo)
        {
            //CARGAR DATOS DE INSTITUCIONES Y SEDES
            var ConsultaDependenciaInstituciones = BDContexto.Dependencia_MEO.AsQueryable().Where(x => x.ACTIVA.Equals("S"));

            //FILTRO CODIGO ALTERNO
            if (!string.IsNullOrWhiteSpace(Modelo.CODALTERNO))
            {
                // The mode string picks the match: "1" is equal, "2" is contains, "3" is starts
                // with and "4" is ends with. Any other value, null included, falls through the
                // switch and leaves the code unfiltered. The search text is trimmed, but the
                // stored column is compared as is, except in mode 4.
                switch (Modelo.ALTERNOBUSQUEDAMODO)
                {
                    case "1":
                        ConsultaDependenciaInstituciones = ConsultaDependenciaInstituciones.Where(e => e.CODALTERNO == Modelo.CODALTERNO.Trim());
                        break;

                    case "2":
                        ConsultaDependenciaInstituciones = ConsultaDependenciaInstituciones.Where(e => e.CODALTERNO.Contains(Modelo.CODALTERNO.Trim()));
                        break;

                    case "3":
                        ConsultaDependenciaInstituciones = ConsultaDependenciaInstituciones.Where(e => e.CODALTERNO.StartsWith(Modelo.CODALTERNO.Trim()));
                        break;

                    // The trimmed text is taken into a local before the lambda. Rows with a null
                    // code are skipped and the stored code is trimmed, so with the filter "45" a
                    // stored "12345  " still matches.
                    case "4":
                        string filtro = Modelo.CODALTERNO.Trim();
                        ConsultaDependenciaInstituciones = ConsultaDependenciaInstituciones.Where(e => e.CODALTERNO != null && e.CODALTERNO.Trim().EndsWith(filtro));
                        break;

                }
            }

            //FILTRO CODIGO DEPENDENCIA
            if (!string.IsNullOrWhiteSpace(Modelo.CODDEPENDENCIA))
            {
                // Uses the same four modes as the alternate code filter, applied to the dependency
                // code. Both filters can be active together, and then a row must pass both.
                switch (Modelo.DEPENDENCIABUSQUEDAMODO)
                {
                    case "1":
                        ConsultaDependenciaInstituciones = ConsultaDependenciaInstituciones.Where(e => e.CODDEPENDENCIA == Modelo.CODDEPENDENCIA.Trim());
                        break;

                    case "2":
                        ConsultaDependenciaInstituciones = ConsultaDependenciaInstituciones.Where(e => e.CODDEPENDENCIA.Contains(Modelo.CODDEPENDENCIA.Trim()));
                        break;

                    case "3":
                        ConsultaDependenciaInstituciones = ConsultaDependenciaInstituciones.Where(e => e.CODDEPENDENCIA.StartsWith(Modelo.CODDEPENDENCIA.Trim()));
                        break;

                    case "4":
                        string filtro = Modelo.CODDEPENDENCIA.Trim();
                        ConsultaDependenciaInstituciones = ConsultaDependenciaInstituciones.Where(e => e.CODDEPENDENCIA != null && e.CODDEPENDENCIA.Trim().EndsWith(filtro));
                        break;

                }
            }
            // The name search ignores case because both sides are upper-cased: "san jose" matches
            // "COLEGIO SAN JOSE".
            if (!string.IsNullOrWhiteSpace(Modelo.INSTITUCION))
                ConsultaDependenciaInstituciones = ConsultaDependenciaInstituciones.Where(e => e.DEPENDENCIA.ToUpper().Contains(Modelo.INSTITUCION.Trim().ToUpper()));

            // Select and ToList run the query; the result may be empty but is not null.
            var lstConsultaDependencias = ConsultaDependenciaInstituciones.Select(e => new DependenciaItem
            {
                CODDEPENDENCIA = e.CODDEPENDENCIA,
                CODALTERNO = e.CODALTERNO
            }).ToList();

            return lstConsultaDependencias;
        }

        /// <summary>
        /// Returns teaching staff whose main dependency code begins with the given code, so a short
        /// code such as "01" takes in every dependency under it. Rows are sorted by main
        /// dependency, then by document number descending within each dependency.
        /// </summary>
        public List<EstablecimientoDocente_E> ObtenerPlantaDocente(string CodDependencia)
        {
            return BDContexto.EstablecimientoDocente_MUEO.Where(de => de.CODDEPENDENCIAMAIN.StartsWith(CodDependencia))
                .Select(de => new EstablecimientoDocente_E
                {
                    CODLOCALIDAD = de.CODLOCALIDAD,
                    LOCALIDAD = de.LOCALIDAD,

                    CODALTERNO = de.CODALTERNO,

                    CODDEPENDENCIAINSTITUCION = de.CODDEPENDENCIAINSTITUCION,
                    DEPENDENCIAINSTITUCION = de.DEPENDENCIAINSTITUCION,

                    NUMDOCUMENTO = de.NUMDOCUMENTO,
                    NOMBRE = de.NOMBRE,
                    TIPO = de.TIPO,
                    ZONA = de.ZONA,

                    CODDEPENDENCIASEDE = de.CODDEPENDENCIASEDE,
                    DEPENDENCIASEDE = de.DEPENDENCIASEDE,
                    TURNO = de.TURNO,

                    NIVELDICTA = de.NIVELDICTA,
                    AREAEDUCA = de.AREAEDUCA,
                    NIVELCONTRATACION = de.NIVELCONTRATACION,
                    CODCARGOEMPRESA = de.CODCARGOEMPRESA,
                    CARGOEMPRESA = de.CARGOEMPRESA,

                    CODENCARGO = de.CODENCARGO,
                    CARGOEMPRESAENCARGO = de.CARGOEMPRESAENCARGO,

                    FECHAINI = de.FECHAINI,

                    CODOCURRENCIA = de.CODOCURRENCIA,
                    NOVEDAD = de.NOVEDAD,
                    FECHAININOV = de.FECHAININOV,
                    FECHAFINNOV = de.FECHAFINNOV,
                    OBS = de.OBS,
                    DOCUMENTOTITULAR = de.DOCUMENTOTITULAR,
                    NOMBRETITULAR = de.NOMBRETITULAR,
                    GENEROEMPLEADO = de.GENEROEMPLEADO,

                    GRADO = de.GRADO,
                    ESCALAFON = de.ESCALAFON,
                    FECHANACIMIENTO = de.FECHANACIMIENTO,

                    EMAILPERSONAL = de.EMAILPERSONAL,
                    EMAIL = de.EMAIL,
                    MOVIL = de.MOVIL,

                    PROYECTO = de.PROYECTO,
                    SITUACIONLABORAL = de.SITUACIONLABORAL,
                    FECHAINGRESOEMPRESA = de.FECHAINGRESOEMPRESA,
                    VINCULACIONESTADO = de.VINCULACIONESTADO,

                    NOMBRAMIENTOCODACTOADMIN = de.NOMBRAMIENTOCODACTOADMIN,
                    ACTOADMINISTRATIVO = de.ACTOADMINISTRATIVO,
                    NOMBRAMIENTOFECHA = de.NOMBRAMIENTOFECHA,

                    AREA = de.AREA,
                    NIVELEDUCACION = de.NIVELEDUCACION,

                    CODDEPENDENCIAMAIN = de.CODDEPENDENCIAMAIN

                }).OrderBy(x => x.CODDEPENDENCIAMAIN).ThenByDescending(x => x.NUMDOCUMENTO).ToList();
        }

        /// <summary>
        /// Loads establishment rows for the pairs produced by ObtenerDependencias, then applies the
        /// institution name filter again on the loaded rows. Only rows whose OPCIONES is "1" are
        /// considered.
        /// </summary>
        public List<EstablecimientoFiltro_E> Filtrar(List<DependenciaItem> ConsultaDependencias, EstablecimientoEducativo_MEO Modelo)
        {
            // The codes are collected into lists, so each row is compared against whole codes, and
            // the code pairs are checked together once the rows are loaded.
            List<string> ListaDependencias = ConsultaDependencias.Select(d => d.CODDEPENDENCIA).ToList();
            List<string> ListaAlternos = ConsultaDependencias.Select(d => d.CODALTERNO).ToList();

            //LINQ PRINCIPAL
            var ConsultaEducativa = BDContexto.ConsultaEstablecimiento_VUEO
                    .Where(DE => ListaDependencias.Contains(DE.CODDEPENDENCIA) && 
                    ListaAlternos.Contains(DE.CODALTERNO)
                    && DE.OPCIONES == "1"
                    )
                    .Select(x => new
                        {
                            CODLOCALIDAD = x.CODLOCALIDAD,
                            LOCALIDAD = x.LOCALIDAD,
                            CODALTERNO = x.CODALTERNO,
                            TIPO = x.TIPO,
                            CODDEPENDENCIA = x.CODDEPENDENCIA,
                            DEPENDENCIA = x.DEPENDENCIA
                        })
                    .ToList();

            // Checking each code list alone lets through a row whose dependency code comes from
            // one pair and whose alternate code comes from another. With pairs (A,X) and (B,Y), a
            // row (A,Y) passes the database query but is dropped here.
            ConsultaEducativa = ConsultaEducativa.Where(x => ConsultaDependencias.Any(d => d.CODDEPENDENCIA == x.CODDEPENDENCIA && d.CODALTERNO == x.CODALTERNO)).ToList();

            // Applies the same case-insensitive name match as ObtenerDependencias; only an empty
            // or null name skips it here.
            if (!string.IsNullOrEmpty(Modelo.INSTITUCION))
                ConsultaEducativa = ConsultaEducativa.Where(x => x.DEPENDENCIA.ToUpper().Contains(Modelo.INSTITUCION.Trim().ToUpper())).ToList();

            // Renames the columns to the result type: the alternate code becomes CODMEN, TIPO
            // becomes ESTABLECIMIENTOTIPO and the dependency name becomes NOMBREINSTITUCION.
            return ConsultaEducativa.Select(x => new EstablecimientoFiltro_E{
                        CODLOCALIDAD = x.CODLOCALIDAD,
                        LOCALIDAD = x.LOCALIDAD,
                        CODMEN = x.CODALTERNO,
                        ESTABLECIMIENTOTIPO = x.TIPO,
                        CODDEPENDENCIA = x.CODDEPENDENCIA,
                        NOMBREINSTITUCION = x.DEPENDENCIA
                    }).ToList();
        }

        /// <summary>
        /// Lists the branch sites under a dependency code prefix with their contact details,
        /// ordered by name.
        /// </summary>
        public List<EstablecimientoSedeFiltro_E> FiltrarSedes(string CodDependencia)
        {
            // The inner join keeps only view rows that have an institution record with the same
            // dependency code, and only rows whose OPCIONES is "4". Contact fields come from the
            // institution record and identifying fields come from the view.
            var ConsultaEducativa = BDContexto.ConsultaEstablecimiento_VUEO
                    .Join(BDContexto.EstablecimientoInstitucion_MUEO, DE => DE.CODDEPENDENCIA, DES => DES.CODDEPENDENCIA,
                    (DE, DES) => new { DE, DES })
                    .Where(h => h.DE.CODDEPENDENCIA.StartsWith(CodDependencia) &&
                    h.DE.OPCIONES == "4"
                    ).Select(x => new
                    {
                        TIPO = x.DE.TIPO,
                        CODALTERNO = x.DE.CODALTERNO,
                        CODDEPENDENCIA = x.DE.CODDEPENDENCIA,
                        DEPENDENCIA = x.DE.DEPENDENCIA,
                        TELEFONO = x.DES.TELEFONO,
                        DIRECCION = x.DES.DIRECCION,
                        ZONA = x.DES.ZONA,
                        EMAIL = x.DES.EMAIL,
                        DIRECCIONWEB = x.DES.DIRECCIONWEB
                    })
                    .ToList();
            // Maps the rows to the result type once they are in memory, and sorts them there by
            // dependency name.
            return ConsultaEducativa.Select(x => new EstablecimientoSedeFiltro_E
            {
                TIPO = x.TIPO,
                CODALTERNO = x.CODALTERNO,
                CODDEPENDENCIA = x.CODDEPENDENCIA,
                DEPENDENCIA = x.DEPENDENCIA,
                TELEFONO = x.TELEFONO,
                DIRECCION = x.DIRECCION,
                ZONA = x.ZONA,
                EMAIL = x.EMAIL,
                DIRECCIONWEB = x.DIRECCIONWEB
            })
                .OrderBy(x => x.DEPENDENCIA)
                .ToList();
        }

        /// <summary>
        /// Returns administrative staff under a dependency code prefix, sorted like
        /// ObtenerPlantaDocente. The company entry date is returned as FECHAINICIO, and the company
        /// position code and name as CODCARGO and CARGO.
        /// </summary>
        public List<EstablecimientoAdmin_E> ObtenerPlantaAdmin(string CodDependencia)
        {
            return BDContexto.EstablecimientoAdmin_MEO.Where(de => de.CODDEPENDENCIA.StartsWith(CodDependencia))
                .Select(de => new EstablecimientoAdmin_E()
                {
                    CODDEPENDENCIA = de.CODDEPENDENCIA,
                    DEPENDENCIA = de.DEPENDENCIA,
                    NUMDOCUMENTO = de.NUMDOCUMENTO,
                    NOMBRE = de.NOMBRE,
                    FUNCION = de.FUNCION,
                    FECHAINICIO = de.FECHAINGRESOEMPRESA,
                    CODCARGO = de.CODCARGOEMPRESA,
                    CARGO = de.CARGOEMPRESA,
                    GRADO = de.GRADO,
                    NIVELCONTRATACION = de.NIVELCONTRATACION,
                    AREA = de.AREA
                })
                .OrderBy(x => x.CODDEPENDENCIA)
                .ThenByDescending(x => x.NUMDOCUMENTO)
                .ToList();
        }

        /// <summary>
        /// Obtiene los datos de la institución educativa con el rector.
        /// </summary>
        /// <param name="CodDependencia">Código de la dependencia de la institución</param>
        /// <remarks>
        /// El cargo del rector se lee desde la configuración del sistema.
        /// </remarks>
        public EstablecimientoInstitucionRector_VUEO ObtenerDatosInstitucionRector(string CodDependencia)
        {
            // The setting is read as text holding position codes separated by commas.
            var configCargoRectores = Motor.LeerConfiguracion(1107, "0");
            // Splitting, trimming and dropping empty entries turns " 10, ,20 " into ["10","20"].
            List<string> codigos = configCargoRectores.Split(',')
                                        .Select(x => x.Trim())
                                        .Where(x => !string.IsNullOrEmpty(x))
                                        .ToList();

            // Matches the dependency code exactly and accepts any listed position. The first
            // matching row is returned, or null when no row matches or the list came out empty.
            var DatosInstitucion = BDContexto.EstablecimientoInstitucionRector_VUEO.Where(x => codigos.Contains(x.CODCARGO) && x.CODDEPENDENCIA == CodDependencia)
                                .FirstOrDefault();
            return DatosInstitucion;
        }

        /// <summary>
        /// Obtiene los datos de la institución educativa con el rector provisional.
        /// </summary>
        /// <param name="CodDependencia">Código de la dependencia de la institución</param>
        /// <remarks>
        /// El cargo del rector se lee desde la configuración del sistema.
        /// </remarks>
        public EstablecimientoInstitucionRectorProv_MUEO ObtenerDatosInstitucionProvisional(string CodDependencia)
        {
            // Builds the same position list as ObtenerDatosInstitucionRector, read and split the
            // same way.
            var configCargoRectores = Motor.LeerConfiguracion(1107, "0");
            List<string> codigos = configCargoRectores.Split(',')
                                        .Select(x => x.Trim())
                                        .Where(x => !string.IsNullOrEmpty(x))
                                        .ToList();

            // Runs the same lookup as the rector query, but over the provisional rector view; it
            // returns null when nothing matches.
            var DatosInstitucion = BDContexto.EstablecimientoInstitucionRectorProv_VUEO.Where(x => codigos.Contains(x.CODCARGO) && x.CODDEPENDENCIA == CodDependencia)
                                .FirstOrDefault();
            return DatosInstitucion;
        }

        /// <summary>
        /// Looks up the institution record by exact code and returns null when the code has no row.
        /// </summary>
        public EstablecimientoInstitucion_MUEO ObtenerDatosInstitucion(string CodDependencia)
        {
            return BDContexto.EstablecimientoInstitucion_MUEO.Where(de => de.CODDEPENDENCIA == CodDependencia)
                .FirstOrDefault();

        }

        #region Objetos

        /// <summary>
        /// Carries only the dependency and alternate code pair of one dependency, the hand-off
        /// between ObtenerDependencias and Filtrar.
        /// </summary>
        public class DependenciaItem
        {
            public string CODDEPENDENCIA { get; set; }
            public string CODALTERNO { get; set; }    
        }

        #endregion
    }
}
