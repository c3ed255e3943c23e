/*
 * Declares the class AY_iOS, which has no members.
 */
using System.Diagnostics;
using UnityEngine;
using RalbeVex.Public;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace RalbeVex.Private{
    public class AY_iOS {
	}
}
