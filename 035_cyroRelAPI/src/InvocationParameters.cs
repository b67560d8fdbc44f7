/*
 * Wraps an argument array as a list, with indexed reads that return null for absent arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.API;

public class InvocationParameters
{

  public InvocationParameters(System.Object[] invocationParams)
    => _invocationParameters = invocationParams != null ? invocationParams.ToList() : null;


  public System.Object this[int index] {
    get {
      // Example: with two arguments, index 2 returns null rather than throwing.
      if (_invocationParameters != null && index < _invocationParameters.Count)
        return _invocationParameters[index];

      return null;
    }
  }

  private List<Object>? _invocationParameters;

}
