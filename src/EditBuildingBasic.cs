/*
 * Pairs building data with int positions; a default value leaves the list null.
 */
using UnityEngine;
using System.Collections.Generic;


public struct EditBuildingBasic
{
	public BuildingBasic	m_building_basic;
	public List<int>		m_pos_list;
}
