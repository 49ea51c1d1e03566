/*
 * Adds no behavior to AcademyObject; its Start and Update hooks are empty.
 */
using UnityEngine;

public class AcademyBuilding : AcademyObject {
    private void Start() {

    }

    private void Update() {

    }
}
