using UnityEngine;
using System;

/// <summary>
/// Test component: calls whatever sayHello holds when Space is pressed.
/// </summary>
public class TestActions : MonoBehaviour
{
	public Action sayHello;

	void Update()
	{
		if (sayHello != null && Input.GetKeyDown(KeyCode.Space))
			sayHello();
	}
}
