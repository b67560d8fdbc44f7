/*
 * Contract for picking a default owner window and assigning it to windows that lack one.
 */
using System.Windows;

namespace cyroRel.Common.WPF.CommonServices;

public interface IWindowHelper
{
  void SetWindowOwnerIfNotSet(Window windows);
  Window GetDefaultWindowOwner();
}
