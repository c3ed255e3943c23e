using System.Diagnostics;
using UnityEngine;
using RalbeVex.Public;
using Facebook.Unity;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

namespace RalbeVex.Private{
    public class AY_iOS {
	}
}
