/*
 * Marks an image column; its presence makes ReadSheet collect pictures.
 */
namespace Ixledex.XlsX.Models;
using System.Drawing;

public interface IImageColumnSettings<TModel> : IColumnSettings<TModel, Image>
{
}
