/*
 * Service for concepts and embargo factors that checks the current user's roles and then delegates
 * to data-access objects. Concept create, load, edit and delete build a fresh ConceptoBD on the
 * connection string of the entity passed in, so one instance can work across entities. The shared
 * _conceptoBD is used by the concept filter and the existence checks, and it is built only when
 * the constructor receives codEntidad. Creating a concept in every entity loops over the entity
 * list, records each entity's outcome and reports failures as a single aggregate error. Factor
 * operations all go through one FactorEmbargoBD built from the motor alone.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.BD.FM;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Pensionado;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Proceso.FM
{
    public class EmbargoAuxPrc : BasePrc
    {
        /// <summary>
        /// Null unless the constructor got codEntidad; the members that dereference it with !
        /// require the instance to have been built with an entity code.
        /// </summary>
        private readonly ConceptoBD? _conceptoBD;
        private readonly FactorEmbargoBD _factorEmbargoBD;
        private readonly UsuarioBD _usuarioBD;
        public EmbargoAuxPrc(BD.Motor motor, decimal? codEntidad = null) : base(motor)
        {
            if (codEntidad.HasValue)
            {
                var newConnection = Particular.Conexion.ObtenerCadenaConexionXEntidad(motor, codEntidad.Value);
                _conceptoBD = new ConceptoBD(motor, newConnection);
            }

            _factorEmbargoBD = new FactorEmbargoBD(motor);
            _usuarioBD = new UsuarioBD(motor);
        }

        /// <summary>
        /// Role names are the menu with a prefix: menu "Concepto" gives "GestionarConcepto" and
        /// "ConsultorConcepto". Consulting passes with either role, while modifying or deleting
        /// needs the Gestionar role; any other enum value throws ArgumentOutOfRangeException.
        /// </summary>
        private async Task ValidarRol(EnumTipoRolConcepto tipoRol, string menu)
        {
            string rolGestionar = "Gestionar" + menu;
            string rolConsultor = "Consultor" + menu;

            switch (tipoRol)
            {
                case EnumTipoRolConcepto.Consultar:
                    if (!await _usuarioBD.TieneAlgunRol(Motor.Usuario, rolGestionar, rolConsultor))
                        throw new ApplicationException("No tiene permisos para realizar esta acción.");
                    break;
                case EnumTipoRolConcepto.Modificar:
                case EnumTipoRolConcepto.Eliminar:
                    if (!await _usuarioBD.TieneAlgunRol(Motor.Usuario, rolGestionar))
                        throw new ApplicationException("No tiene permisos para realizar esta acción.");
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(tipoRol), tipoRol, null);
            }
        }
        //CONCEPTOS
        public async Task<ConceptoEditar> CargarConcepto(string codConcepto, decimal codEntidad)
        {
            // The permission check runs before the entity's connection string is looked up, so an
            // unauthorized user fails before any database access.
            await ValidarRol(EnumTipoRolConcepto.Consultar, "Concepto");
            string cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXEntidad(Motor,codEntidad);
            ConceptoBD conceptoBD = new(Motor, cadenaConexion);

            var concepto = await conceptoBD.SeleccionarAsync(codConcepto);
            if (concepto == null) throw new ApplicationException("El concepto no existe");

            // Returns the loaded concept together with Modo "U" and the entity code it was read
            // from.
            return new ConceptoEditar
            {
                Concepto = concepto,
                Modo = "U",
                CodEntidad = codEntidad
            };
        }

        public async Task<string> CrearConcepto(Concepto_MCL concepto, decimal codEntidad)
        {
            await ValidarRol(EnumTipoRolConcepto.Modificar, "Concepto");
            string cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXEntidad(Motor, codEntidad);
            ConceptoBD conceptoBD = new(Motor, cadenaConexion);
            return await conceptoBD.CrearConcepto(concepto);
        }

        public async Task EditarConcepto(Concepto_MCL concepto, decimal codEntidad)
        {
            await ValidarRol(EnumTipoRolConcepto.Modificar, "Concepto");
            string cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXEntidad(Motor, codEntidad);
            ConceptoBD conceptoBD = new(Motor, cadenaConexion);
            
            await conceptoBD.EditarConcepto(concepto);
        }

        public async Task EliminarConceptoAsync(string codConcepto, decimal codEntidad)
        {
            await ValidarRol(EnumTipoRolConcepto.Eliminar, "Concepto");
            string cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXEntidad(Motor, codEntidad);
            ConceptoBD conceptoBD = new(Motor, cadenaConexion);
            await conceptoBD.EliminarConceptoAsync(codConcepto);
        }

        //Crear concepto en todas las entidades

        public async Task<List<Entidad_MH>> ObtenerTodasLasEntidades()
        {
            // Delegates to the entity list query inherited from BasePrc.
            return await SeleccionarEntidadListaAsync();
        }

        public async Task<string> CrearConceptoEnTodasLasEntidades(Concepto_MCL concepto)
        {
            // The role is checked once for the whole loop rather than once per entity.
            await ValidarRol(EnumTipoRolConcepto.Modificar, "Concepto");

            var entidades = await ObtenerTodasLasEntidades();
            var resultados = new List<string>();
            var errores = new List<string>();

            // Entities marked IGNORARALCONSOLIDAR = "S" are skipped and count neither as created
            // nor as failed.
            foreach (var entidad in entidades.Where(x=>x.IGNORARALCONSOLIDAR != "S"))
            {
                // Each entity gets its own try, so one failing entity does not stop the rest;
                // concepts already created in other entities stay in place.
                try
                {
                    string cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXEntidad(Motor, entidad.CODENTIDAD);
                    ConceptoBD conceptoBD = new(Motor, cadenaConexion);
                    var codConcepto = await conceptoBD.CrearConcepto(concepto);
                    resultados.Add($"Entidad {entidad.ENTIDAD} (Código: {entidad.CODENTIDAD}): Concepto creado con código {codConcepto}");
                }
                catch (Exception ex)
                {
                    // Setting MOSMEN_CONFM, which defaults to "N", controls the error text: only
                    // "S" includes the exception message, and any other value gives a generic
                    // line.
                    bool mostrarError = Motor.LeerConfiguracion2("MOSMEN_CONFM", "N") == "S";
                    errores.Add(mostrarError
                        ? $"Entidad {entidad.ENTIDAD} (Código: {entidad.CODENTIDAD}): Error - {ex.Message}"
                        : $"Entidad {entidad.ENTIDAD} (Código: {entidad.CODENTIDAD}). No se ha creado el concepto"
                    );
                }
            }

            // Example: with 5 eligible entities of which 2 fail, the message reads "Se crearon
            // conceptos en 3 entidades. Errores en 2 entidades:" followed by the two error lines,
            // and it is thrown even though 3 concepts were created.
            if (errores.Count != 0)
            {
                var mensajeError = $"Se crearon conceptos en {resultados.Count} entidades. Errores en {errores.Count} entidades:\n" + string.Join("\n", errores);
                throw new ApplicationException(mensajeError);
            }

            // Reached only when every eligible entity succeeded; with no eligible entities it
            // reports 0.
            return $"Concepto creado exitosamente en {resultados.Count} entidades";
        }


        public async Task<List<ConceptoFiltroItem>> CargarFiltro(ConceptoFiltro filtro)
        {
            await ValidarRol(EnumTipoRolConcepto.Consultar, "Concepto");
            return await _conceptoBD!.CargarFiltro(filtro);
        }

        /// <summary>
        /// The existence checks from here on perform no role check and use the entity chosen at
        /// construction.
        /// </summary>
        public async Task<bool> ValidarTercero(decimal codTercero)
        {
            return await _conceptoBD!.ExisteTercero(codTercero);
        }
        public async Task<bool> ValidarUnidadNovedad(string codUnidadNovedad)
        {
            return await _conceptoBD!.ExisteUnidadNovedad(codUnidadNovedad);
        }
        public async Task<bool> ValidarReglaValidacion(string codReglaValidacion)
        {
            return await _conceptoBD!.ExisteReglaValidacion(codReglaValidacion);
        }

        public async Task<bool> ValidarDominio(string codDominio)
        {
            return await _conceptoBD!.ExisteDominio(codDominio);
        }

        //FACTORES

        public async Task<FactorEditar> CargarFactor(string codFactor)
        {
            // Factor operations pass menu "Factor", so they check GestionarFactor and
            // ConsultorFactor instead of the concept roles.
            await ValidarRol(EnumTipoRolConcepto.Consultar, "Factor");
            return await _factorEmbargoBD.CargarFactor(codFactor);
        }

        public async Task<string> CrearFactor(Factor_MFM factor)
        {
            await ValidarRol(EnumTipoRolConcepto.Modificar, "Factor");
            return await _factorEmbargoBD.CrearFactor(factor);
        }

        public async Task EditarFactor(Factor_MFM factor)
        {
            await ValidarRol(EnumTipoRolConcepto.Modificar, "Factor");
            await _factorEmbargoBD.EditarFactor(factor);
        }

        public async Task EliminarFactorAsync(string codFactor)
        {
            await ValidarRol(EnumTipoRolConcepto.Eliminar, "Factor");
            await _factorEmbargoBD.EliminarFactorAsync(codFactor);
        }

        public async Task<List<FactorFiltroItem_M>> CargarFiltroFactor(FactorFiltro filtro)
        {
            await ValidarRol(EnumTipoRolConcepto.Consultar, "Factor");
            return await _factorEmbargoBD.CargarFiltro(filtro);
        }

        /// <summary>
        /// Like the concept existence checks, these factor lookups are not guarded by ValidarRol.
        /// </summary>
        public async Task<bool> ValidarFactorTipo(decimal codFactorTipo)
        {
            return await _factorEmbargoBD.ValidarFactorTipo(codFactorTipo);
        }

        public async Task<List<FactorTipo_MFM>> CargarFactorTipoLista()
        {
            return await _factorEmbargoBD.CargarFactorTipoLista();
        }

        public async Task<bool> ExisteFactor(string codFactor)
        {
            return await _factorEmbargoBD.ExisteFactor(codFactor);
        }
    }

}
