using UnityEngine;

namespace JClass
{
}
