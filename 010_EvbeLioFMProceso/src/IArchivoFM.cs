using System.Collections.Generic;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Tipo de Archivo FM
    /// </summary>
    public interface IArchivoFM
    {
        /// <summary>
        /// Inicializa el fm.
        /// </summary>
        /// <param name="codPeticion">Codigo Peticion</param>
        /// <param name="parametros">Lista Parametros</param>
        /// <param name="cterEspeciales">TRUE o FALSE Caracteres Especiales</param>
        /// <param name="archivoBase">TRUE o FALSE Archivo Base</param>
        void Inicializar(long codPeticion, List<Modelo.PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase);

        /// <summary>
        /// Ejecuta el fm.
        /// </summary>
        /// <param name="o">Parámetro de inicialización del proceso</param>
        void Ejecutar(object o);

        /// <summary>
        /// Ejecuta el fm.
        /// </summary>
        void Ejecutar();
    }
}
