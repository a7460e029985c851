/*
 * Turns the object toward the camera once, in Start. An orthographic camera gets a parallel facing
 * and a perspective camera is aimed at directly; later camera moves are not tracked.
 */
using UnityEngine;
 
public class CameraFacingBillboard : MonoBehaviour {
  public Camera m_Camera;
 
  void Start() {
    if(m_Camera.orthographic){
      transform.LookAt(transform.position - m_Camera.transform.forward, m_Camera.transform.up);
    } else {
      transform.LookAt(m_Camera.transform.position, m_Camera.transform.up);
    }
  }
}
