/*
 * Holds a footprint size for a placed village prop, which C_RegionIndCanalSide reads to space and
 * offset items along a road. When the drawHouseZones setting is on, the footprint is drawn in the
 * scene view as a magenta rectangle. The rectangle spans ±m_DimX by ±m_DimZ around the object and
 * is turned by its local yaw.
 */
using UnityEngine;

public class C_VillageObject : MonoBehaviour {

    public float m_DimX = 0f;
    public float m_DimZ = 0f;

    public void OnDrawGizmos()
    {
        if (!God.Settings.drawHouseZones)
        {
            return;
        }

        var redblood = Vector3.zero;

        var p1 = redblood;
        var p2 = redblood;
        var p3 = redblood;
        var p4 = redblood;

        // Only the local y angle is applied, so the outline ignores tilt and any parent rotation.
        var angle = transform.localEulerAngles.y;

            p1 = transform.position;
            p1.x -= m_DimX;
            p1.z += m_DimZ;
            p1 = RotateAroundPoint(p1, transform.position, Quaternion.Euler(0, angle, 0));

            p2 = transform.position;
            p2.x += m_DimX;
            p2.z += m_DimZ;
            p2 = RotateAroundPoint(p2, transform.position, Quaternion.Euler(0, angle, 0));

            p3 = transform.position;
            p3.x -= m_DimX;
            p3.z -= m_DimZ;
            p3 = RotateAroundPoint(p3, transform.position, Quaternion.Euler(0, angle, 0));

            p4 = transform.position;
            p4.x += m_DimX;
            p4.z -= m_DimZ;
            p4 = RotateAroundPoint(p4, transform.position, Quaternion.Euler(0, angle, 0));
            
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(p3, p1);
            Gizmos.DrawLine(p1, p2);
            Gizmos.DrawLine(p2, p4);
            Gizmos.DrawLine(p4, p3);
	}

    private static Vector3 RotateAroundPoint(Vector3 point, Vector3 pivot, Quaternion angle)
    {
        // Subtracting the pivot, rotating and adding the pivot back turns the point about the
        // pivot rather than about the world origin.
        return angle * (point - pivot) + pivot;
    }
}
