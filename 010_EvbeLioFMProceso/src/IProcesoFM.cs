using System.Collections.Generic;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Proceso FM
    /// </summary>
    public interface IProcesoFM
    {
        /// <summary>
        /// Inicializa el fm.
        /// </summary>
        /// <param name="codPeticion">Codigo Peticion</param>
        /// <param name="parametros">Lista Parametros</param>
        void Inicializar(long codPeticion, List<Modelo.ProcesoFMParametro> parametros);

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
