using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Datos.Sicof
{
    /// <summary>
    /// Fila que devuelve el procedimiento spConsultarTiempos (SicofSe.UnidadEjecutora); SicofSe la devuelve tal cual, sin leer ninguna columna.
    /// </summary>
    public class confrespapel
    {

    }
}
